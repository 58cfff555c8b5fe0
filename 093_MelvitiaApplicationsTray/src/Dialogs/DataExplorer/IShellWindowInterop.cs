using System;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
    /// <summary>
    /// Wraps the Win32 and shell window calls that reading the explorer selection needs.
    /// </summary>
    internal interface IShellWindowInterop
    {
        /// <summary>
        /// user32.GetForegroundWindow.
        /// </summary>
        IntPtr GetForegroundWindow();

        /// <summary>
        /// user32.GetWindowThreadProcessId. <paramref name="processId"/> receives the owning
        /// process id; the return value is the owning thread id.
        /// </summary>
        uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        /// <summary>
        /// Returns the focused window of the given thread, or <see cref="IntPtr.Zero"/>
        /// when the thread has none.
        /// </summary>
        IntPtr GetFocusedWindowInThread(uint threadId);

        /// <summary>
        /// user32.IsChild: true when <paramref name="childHwnd"/> is a child window of
        /// <paramref name="parentHwnd"/>.
        /// </summary>
        bool IsChild(IntPtr parentHwnd, IntPtr childHwnd);

        /// <summary>
        /// Creates the ShellWindows collection.
        /// </summary>
        IShellWindows CreateShellWindows();

        /// <summary>
        /// <see cref="IShellWindows.Count"/> as an int.
        /// </summary>
        int GetShellWindowCount(IShellWindows shellWindows);

        /// <summary>
        /// <see cref="IShellWindows.Item(object)"/> by index.
        /// </summary>
        object GetShellWindowItem(IShellWindows shellWindows, int index);

        /// <summary>
        /// The browser window handle of the given shell window.
        /// </summary>
        IntPtr GetBrowserHwnd(object shellWindow);

        /// <summary>
        /// The tab pane window handle of the given shell window.
        /// </summary>
        IntPtr GetTabPaneHwnd(object shellWindow);

        /// <summary>
        /// The folder the given window is displaying.
        /// </summary>
        string GetDocumentFolderPath(object shellWindow);

        /// <summary>
        /// The selected items of the given window, empty when nothing is selected.
        /// </summary>
        IReadOnlyList<ShellSelectedItem> GetDocumentSelectedItems(object shellWindow);

        /// <summary>
        /// Releases the COM object.
        /// </summary>
        void ReleaseComObject(object comObject);
    }
}
