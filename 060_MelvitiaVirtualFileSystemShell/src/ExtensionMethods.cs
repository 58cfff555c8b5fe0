namespace Melvitia.VirtualFileSystem.Shell
{
    using Autodesk.Common.IO;

    using callback.ShellBoost.Core;

    using Melvitia.Common.Contracts.FileSystem.Virtual;
    using Melvitia.Common.Utilities;

    internal static class ExtensionMethods
    {
        /// <summary>
        /// The menu ID is stored in Tag so the chosen item can be mapped back to its option.
        /// </summary>
        internal static ShellMenuItem ToCBFSShellMenu(this IMenuOption menu, ShellMenu parentMenu)
        {
            return new ShellMenuItem(parentMenu, menu.DisplayName)
            {
                Tag = menu.Id,
                IsChecked = menu.IsChecked,
                IsDefault = false,
            };
        }

        /// <summary>
        /// Creates an <see cref="ShellItemIdList"/> object from the <see cref="FileSystemPath"/> for the specified virtual path.
        /// </summary>
        /// <param name="fullPath">The full path of folder in the local file system.</param>
        /// <param name="workspacePath">The workspace path.</param>
        /// <param name="rootFolderCache">The cache that contains the root folder for this drive.</param>
        /// <returns>A new instance of the <see cref="ShellItemIdList"/> class.</returns>
        internal static ShellItemIdList ToRootedIdList(this Autodesk.Common.IO.FileSystemPath fullPath, string workspacePath, IRootFolderCache rootFolderCache)
        {
            // The path must lie under the workspace folder; its part relative to the workspace is
            // appended to the drive root.
            var relativePath = new Autodesk.Common.IO.RelativePath(Autodesk.Common.IO.Directory.RelativePathFromFullPath(workspacePath, (string)fullPath));

            // Assumes the root folder has already been created in the cache; before that the ID
            // list is null.
            var list = ShellUtilities.GetIdListWithoutParsing(rootFolderCache.GetRootFolderItemIdList()!, relativePath);

            return list;
        }
    }
}
