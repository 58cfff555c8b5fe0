using System.Runtime.InteropServices;
using System.Text;

namespace Autodesk.Common.Windows.Win32.NativeHelpers;

public static class Applications
{
    private const int AssocStrExecutable = 2;
    private const int AssocFNone = 0;
    private const int SOk = 0;

    /// <summary>The program that opens files with the extension (".dwg" or "dwg"), or null when none is registered.</summary>
    public static string? AssociatedExecutableForExtension(string extension)
    {
        if (string.IsNullOrEmpty(extension))
            return null;
        if (extension[0] != '.')
            extension = "." + extension;
        uint length = 0;
        AssocQueryString(AssocFNone, AssocStrExecutable, extension, null, null, ref length);
        if (length == 0)
            return null;
        var text = new StringBuilder((int)length);
        return AssocQueryString(AssocFNone, AssocStrExecutable, extension, null, text, ref length) == SOk ? text.ToString() : null;
    }

    [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
    private static extern int AssocQueryString(int flags, int str, string association, string? extra, StringBuilder? output, ref uint outputLength);
}
