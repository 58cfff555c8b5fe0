using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>The shell's thumbnail cache object (CLSID_LocalThumbnailCache).</summary>
    [ComImport, Guid("50EF4544-AC9F-4A8E-B21B-8A26180DB13F")]
    internal class LocalThumbnailCache
    {
    }
}
