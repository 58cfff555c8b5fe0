/*
 * Classifies a local offline file or folder against the metadata recorded for its path. It returns
 * NoMatch when no metadata exists, LatestVersion when the item matches the recorded state, and
 * ModifiedLatestVersion otherwise. Files are matched by last-modified time first and then by CRC32
 * checksum, while folders are matched by time only.
 */
using System;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.DiskConnector.Identity;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources.Offline
{
    internal static class OfflineVersionInformationCalculator
    {
        internal static VersionInformation CalculateVersion(IFileIdentityManager metadataManager, FilePath filePath, DateTime fileLastModifiedTime)
        {
            var metadata = metadataManager.ReadMetadata(filePath.Value);
            if (metadata == null)
            {
                return VersionInformation.NoMatch;
            }

            // Both times are converted to UTC, so the same instant compares equal even if the two
            // values carry different DateTimeKinds.
            var clientModifiedTime = fileLastModifiedTime.ToUniversalTime();
            var originalModifiedTime = metadata.OriginalLastModifiedTime;
            if (clientModifiedTime == originalModifiedTime.ToUniversalTime())
            {
                return VersionInformation.LatestVersion;
            }

            // A changed timestamp alone is not enough here: if a checksum was recorded, identical
            // content still counts as the latest version, for example a file that was touched
            // without being edited.
            if (metadata.OriginalChecksum != null)
            {
                var checksum = Checksum.TryCalculateCrc32(filePath);
                if (checksum == metadata.OriginalChecksum)
                {
                    return VersionInformation.LatestVersion;
                }
            }            

            return VersionInformation.ModifiedLatestVersion;
        }

        internal static VersionInformation CalculateVersion(IFileIdentityManager metadataManager, FolderPath folderPath, DateTime lastModifiedTime)
        {
            var metadata = metadataManager.ReadMetadata(folderPath.Value);
            if (metadata == null)
            {
                return VersionInformation.NoMatch;
            }

            // Folders have no checksum fallback, so any timestamp difference marks them as
            // modified.
            if (lastModifiedTime.ToUniversalTime() == metadata.OriginalLastModifiedTime.ToUniversalTime())
            {
                return VersionInformation.LatestVersion;
            }
            return VersionInformation.ModifiedLatestVersion;
        }
    }
}
