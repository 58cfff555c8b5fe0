/*
 * Compares a placeholder's on-disk length with its tracked state. It reads the file identity
 * stored on the placeholder and deserializes it into a file-system ID. It then reads the current
 * length through the extended path and passes the path, the length and the ID to the comparer.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace CloudFileApi
{
    internal static class TrackedSizeComparerExtensions
    {
        public static TrackedSizeMatchResult? CompareSizeToTrackedState(this ITrackedSizeComparer comparer, IPlaceholder placeholder, FileSystemPath path, IFileSystem fileSystem)
        {
            // Returns null, not a match result, when there is no file identity or it carries no
            // placeholder identity.
            if (!placeholder.TryGetFileIdentity(out FileIdentity fileIdentity) || (fileIdentity?.PlaceholderIdentity == null))
            {
                return null;
            }

            IFileSystemId id = FileSystemId.Deserialize(fileIdentity.PlaceholderIdentity.ToByteArray());
            var fileInfo = fileSystem.CreateFileInfo(path.GetExtendedPath());
            long length = fileInfo.Length;
            return comparer.Compare(path, length, id);
        }
    }
}
