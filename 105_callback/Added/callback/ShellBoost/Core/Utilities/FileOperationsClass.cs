using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>The shell's file operation object (CLSID_FileOperation).</summary>
    [ComImport, Guid("3ad05575-8857-4850-9277-11b85bdb8e09")]
    internal class FileOperationsClass
    {
    }
}
