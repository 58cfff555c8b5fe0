using callback.ShellBoost.Core;

namespace Melvitia.VirtualFileSystem.Shell.Interfaces
{
    internal interface IVfsShellThumbnailFactory
    {
        ShellThumbnail CreateShellThumbnail(string filePath, VfsShellItem item);
    }
}
