using System;
using System.IO;
using Autodesk.Common.IO;

namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector.Identity
{
    /// <summary>
    /// Records when a file was made available offline, in its identity metadata (which is created
    /// from the file's times when it has none).
    /// </summary>
    internal sealed class OfflineFilterUpdater
    {
        private readonly IFileIdentityManager _identityManager;

        internal OfflineFilterUpdater(IFileIdentityManager identityManager)
        {
            _identityManager = identityManager;
        }

        internal bool UpdateOfflineFilterTime(FilePath filePath, DateTime filterTime)
        {
            var metadata = _identityManager.ReadMetadata(filePath.Value);
            if (metadata == null)
            {
                var info = new FileInfo(filePath.Value);
                metadata = new FileIdentityMetadataManager.FileIdentityMetadata
                {
                    OriginalCreateTime = info.CreationTime,
                    OriginalLastModifiedTime = info.LastWriteTime,
                };
            }

            metadata.OfflineAvailabilityFilterTime = filterTime;
            return FileIdentityMetadataManager.WriteMetadata(filePath.Value, metadata);
        }
    }
}
