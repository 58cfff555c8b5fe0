using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
    /// <summary>
    /// The Windows shell's open Explorer windows (the Shell.Application ShellWindows collection, read
    /// late-bound) and the user32 window calls. Windows only.
    /// </summary>
    internal sealed class ShellWindowInterop : IShellWindowInterop
    {
        private static readonly Guid ShellWindowsClassId = new("9BA05972-F6A8-11CF-A442-00A0C90A8F39");
        private static readonly Guid TopLevelBrowserServiceId = new("4C96BE40-915C-11CF-99D3-00AA004AE837");
        private static readonly Guid ShellBrowserInterfaceId = new("000214E2-0000-0000-C000-000000000046");

        public IntPtr GetForegroundWindow() => NativeMethods.GetForegroundWindow();

        public uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId) => NativeMethods.GetWindowThreadProcessId(hWnd, out processId);

        public IntPtr GetFocusedWindowInThread(uint threadId)
        {
            var info = new NativeMethods.GUITHREADINFO { cbSize = Marshal.SizeOf<NativeMethods.GUITHREADINFO>() };
            return NativeMethods.GetGUIThreadInfo(threadId, ref info) ? info.hwndFocus : IntPtr.Zero;
        }

        public bool IsChild(IntPtr parentHwnd, IntPtr childHwnd) => NativeMethods.IsChild(parentHwnd, childHwnd);

        public IShellWindows CreateShellWindows() =>
            (IShellWindows)Activator.CreateInstance(Type.GetTypeFromCLSID(ShellWindowsClassId, throwOnError: true));

        public int GetShellWindowCount(IShellWindows shellWindows) => shellWindows.Count;

        public object GetShellWindowItem(IShellWindows shellWindows, int index) => shellWindows.Item(index);

        public IntPtr GetBrowserHwnd(object shellWindow) => new IntPtr(Convert.ToInt64(((dynamic)shellWindow).HWND));

        public IntPtr GetTabPaneHwnd(object shellWindow)
        {
            if (shellWindow is not IOleServiceProvider serviceProvider)
            {
                return IntPtr.Zero;
            }

            Guid service = TopLevelBrowserServiceId;
            Guid interfaceId = ShellBrowserInterfaceId;
            if (serviceProvider.QueryService(ref service, ref interfaceId, out object browser) != 0 || browser is not IShellBrowser shellBrowser)
            {
                return IntPtr.Zero;
            }

            try
            {
                return shellBrowser.GetWindow(out IntPtr hwnd) == 0 ? hwnd : IntPtr.Zero;
            }
            finally
            {
                Marshal.ReleaseComObject(browser);
            }
        }

        public string GetDocumentFolderPath(object shellWindow)
        {
            dynamic document = ((dynamic)shellWindow).Document;
            return document?.Folder?.Self?.Path;
        }

        public IReadOnlyList<ShellSelectedItem> GetDocumentSelectedItems(object shellWindow)
        {
            var items = new List<ShellSelectedItem>();
            dynamic document = ((dynamic)shellWindow).Document;
            if (document == null)
            {
                return items;
            }

            foreach (dynamic item in document.SelectedItems())
            {
                items.Add(new ShellSelectedItem((string)item.Path, (bool)item.IsFolder));
            }

            return items;
        }

        public void ReleaseComObject(object comObject)
        {
            if (comObject != null && Marshal.IsComObject(comObject))
            {
                Marshal.ReleaseComObject(comObject);
            }
        }

        [ComImport]
        [Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IOleServiceProvider
        {
            [PreserveSig]
            int QueryService(ref Guid guidService, ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppvObject);
        }

        /// <summary>Only IOleWindow.GetWindow, the first method of IShellBrowser, is called.</summary>
        [ComImport]
        [Guid("000214E2-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IShellBrowser
        {
            [PreserveSig]
            int GetWindow(out IntPtr phwnd);
        }

        private static class NativeMethods
        {
            [StructLayout(LayoutKind.Sequential)]
            internal struct RECT
            {
                public int Left, Top, Right, Bottom;
            }

            [StructLayout(LayoutKind.Sequential)]
            internal struct GUITHREADINFO
            {
                public int cbSize;
                public int flags;
                public IntPtr hwndActive;
                public IntPtr hwndFocus;
                public IntPtr hwndCapture;
                public IntPtr hwndMenuOwner;
                public IntPtr hwndMoveSize;
                public IntPtr hwndCaret;
                public RECT rcCaret;
            }

            [DllImport("user32.dll")]
            internal static extern IntPtr GetForegroundWindow();

            [DllImport("user32.dll")]
            internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool GetGUIThreadInfo(uint idThread, ref GUITHREADINFO lpgui);

            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool IsChild(IntPtr hWndParent, IntPtr hWnd);
        }
    }
}
