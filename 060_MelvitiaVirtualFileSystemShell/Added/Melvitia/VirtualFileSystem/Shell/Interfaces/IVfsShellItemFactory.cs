using callback.ShellBoost.Core;

namespace Melvitia.VirtualFileSystem.Shell.Interfaces
{
    /// <summary>Builds the root folder, folders and files of the shell namespace.</summary>
    internal interface IVfsShellItemFactory
    {
        ShellFolder CreateRootFolder(ShellItemIdList shellItemIdList, IShellItemFromHostAppProvider shellItemProvider);

        ShellFolder CreateFolder(ShellFolder parent, VfsShellItem shellItem, IShellItemFromHostAppProvider shellItemProvider);

        ShellItem CreateFile(ShellFolder parent, VfsShellItem shellItem);
    }
}
