using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>
    /// Used to store individual items (which may be files or folders) and has any other VFS options stored as
    /// properties of this item.
    /// </summary>
    internal class VfsShellItem
    {
        public VfsShellItem(string name, IFileSystemObjectExtendedInformation info)
        {
            Check.IsNotNullOrWhitespace(name, nameof(name));
            Check.IsNotNull(info, nameof(info));
            Name = name;
            Info = info;
        }
        public string Name { get; }
        public IFileSystemObjectExtendedInformation Info { get; }

        public bool SupportsThumbnails
        {
            // Only files offer thumbnails; a folder never does.
            get => !Info.IsFolder;
        }
    }
}
