using callback.ShellBoost.Core.WindowsPropertySystem;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>The status property value (a property store) of a file or a folder.</summary>
    internal interface IStatusPropertyValueGenerator
    {
        MemoryPropertyStore GenerateForFile(VfsShellItem item, string path);

        MemoryPropertyStore GenerateForFolder(string path);
    }
}
