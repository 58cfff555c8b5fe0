/*
 * Compares a placeholder's on-disk last-write time with its tracked state. It uses the same steps
 * as the size check: get the stored identity, deserialize the ID and read the file's metadata
 * through the extended path.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace CloudFileApi
{
    internal static class TrackedTimestampComparerExtensions
    {
        public static TrackedTimestampMatchResult? CompareToTrackedState(this ITrackedTimestampComparer comparer, IPlaceholder placeholder, FileSystemPath path, IFileSystem fileSystem)
        {
            // With no file identity or no placeholder identity, nothing can be compared, so null
            // is returned.
            if (!placeholder.TryGetFileIdentity(out FileIdentity fileIdentity) || (fileIdentity?.PlaceholderIdentity == null))
            {
                return null;
            }

            IFileSystemId id = FileSystemId.Deserialize(fileIdentity.PlaceholderIdentity.ToByteArray());
            IFileSystemInfo fileInfo = fileSystem.CreateFileInfo(path.GetExtendedPath());
            // The UTC value is used, so local time-zone offsets do not affect the comparison.
            System.DateTime time = fileInfo.LastWriteTimeUtc;
            return comparer.Compare(path, time, id);
        }
    }
}
