using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.WindowsShell
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct OLECMDTEXT
    {
        public OLECMDTEXTF cmdtextf;
        public int cwActual;
        public int cwBuf;
        public char rgwz;
    }
}
