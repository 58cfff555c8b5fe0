using callback.ShellBoost.Core;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>The drive's one root folder, made on first use.</summary>
    internal interface IRootFolderCache
    {
        ShellFolder GetOrCreateRootFolder(ShellItemIdList idList);

        /// <summary>Null before the root folder is made.</summary>
        ShellItemIdList? GetRootFolderItemIdList();
    }
}
