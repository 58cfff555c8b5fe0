using System.Runtime.InteropServices;

namespace ShellN
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct tagSIZE
    {
        public int cx;
        public int cy;
    }
}
