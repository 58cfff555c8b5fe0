using System.Runtime.InteropServices;

namespace ShellN
{
    /// <summary>STRRET as laid out by 32-bit code: type, then a 260-byte union.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 264)]
    internal struct STRRET_32
    {
        public int uType;
    }
}
