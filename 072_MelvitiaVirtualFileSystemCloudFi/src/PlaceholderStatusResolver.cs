/*
 * Reports the sync status of a path by opening its placeholder and reading its attribute flags.
 * GetSyncStatus and TryGetSyncStatus share GetStatus and differ only in how they open the
 * placeholder. The Try form returns null when no placeholder is opened. The placeholder is
 * disposed as soon as its attributes are read.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using CloudFileApi;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    internal class PlaceholderStatusResolver : IFileSystemItemStatusResolver
    {
        private readonly IPlaceholderFactory _factory;

        public PlaceholderStatusResolver(IPlaceholderFactory factory)
        {
            Check.IsNotNull(factory, nameof(factory));

            _factory = factory;
        }

        public IFileSystemItemStatus GetSyncStatus(FileSystemPath path)
        {
            using (IPlaceholder placeholder = _factory.OpenPlaceholder((string)path))
            {
                return GetStatus(path, placeholder);
            }
        }

        public IFileSystemItemStatus TryGetSyncStatus(FileSystemPath path)
        {
            using (IPlaceholder placeholder = _factory.TryOpenPlaceholder((string)path))
            {
                return placeholder == null ? null : GetStatus(path, placeholder);
            }
        }

        private static FileSystemItemStatus GetStatus(FileSystemPath path, IPlaceholder placeholder)
        {
            PlaceholderAttributes placeholderAttributes = placeholder.GetPlaceholderAttributes();
            // The second argument is true when the Offline flag is absent, and pinned and
            // directory come straight from their flags, so a pinned offline file gives false,
            // true, false.
            return new FileSystemItemStatus(
                path,
                !placeholderAttributes.HasFlag(PlaceholderAttributes.Offline),
                placeholderAttributes.HasFlag(PlaceholderAttributes.Pinned),
                placeholderAttributes.HasFlag(PlaceholderAttributes.Directory)
            );
        }
    }
}
