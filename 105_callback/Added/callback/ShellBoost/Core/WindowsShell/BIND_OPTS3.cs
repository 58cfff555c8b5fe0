using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.WindowsShell
{
    [StructLayout(LayoutKind.Sequential)]
    public struct BIND_OPTS3
    {
        public int cbStruct;
        public int grfFlags;
        public STGM grfMode;
        public int dwTickCountDeadline;
        public int dwTrackFlags;
        public CLSCTX dwClassContext;
        public int locale;
        public System.IntPtr pServerInfo;
        public System.IntPtr hwnd;
    }
}
