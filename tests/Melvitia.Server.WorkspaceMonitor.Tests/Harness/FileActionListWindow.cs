// Stand-ins for the workspace monitor's file-actions window (WPF) and the WPF types its launcher names
// (PresentationFramework, absent under Mono). The window is never shown here.
using System;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed,
    }

    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized,
    }

    public class Window
    {
        public Visibility Visibility { get; set; } = Visibility.Collapsed;

        public WindowState WindowState { get; set; }

        public bool Activate() => true;

        public void Show() => Visibility = Visibility.Visible;
    }
}

namespace System.Windows.Interop
{
    public sealed class WindowInteropHelper
    {
        public WindowInteropHelper(Window window)
        {
        }

        public IntPtr Owner { get; set; }
    }
}

namespace Melvitia.Server.WorkspaceMonitor
{
    public sealed class FileActionListWindow : System.Windows.Window, IDisposable
    {
        public FileActionListWindow(WorkspaceMonitor workspaceMonitor)
        {
        }

        public void Dispose()
        {
        }
    }

    internal static class FileActionListWindowHosting
    {
        public static void SetupWpfWindowToHostInWinforms(this FileActionListWindow window)
        {
        }
    }
}
