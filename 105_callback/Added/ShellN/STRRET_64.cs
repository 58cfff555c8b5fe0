using System.Runtime.InteropServices;

namespace ShellN
{
    /// <summary>STRRET as laid out by 64-bit code: type, padding, then a 260-byte union.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 272)]
    internal struct STRRET_64
    {
        public int uType;
    }
}
