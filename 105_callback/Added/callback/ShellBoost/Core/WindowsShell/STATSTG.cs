using System;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.WindowsShell
{
    [StructLayout(LayoutKind.Sequential)]
    public struct STATSTG
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwcsName;
        public STGTY type;
        public long cbSize;
        public long mtime;
        public long ctime;
        public long atime;
        public STGM grfMode;
        public LOCKTYPE grfLocksSupported;
        public Guid clsid;
        public int grfStateBits;
        public int reserved;
    }
}
