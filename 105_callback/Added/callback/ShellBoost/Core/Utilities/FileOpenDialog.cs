using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>The common file open dialog object (CLSID_FileOpenDialog).</summary>
    [ComImport, Guid("DC1C5A9C-E88A-4dde-A5A1-60F82A20AEF7")]
    internal class FileOpenDialog
    {
    }
}
