using Autodesk.Common.IO;
using Melvitia.Core.Filter;
using Melvitia.VirtualFileSystem.CloudFileApi;

namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    /// Bridges the host tray's <see cref="ISyncFilter"/> into the cfapi file
    /// filter contract. Keeps the cloud-file-api NuGet package fully decoupled
    /// from the host's filter API.
    /// </summary>
    internal class CfapiSyncFilterBridge : ICfapiSyncFilter
    {
        private readonly ISyncFilter _syncFilter;

        public CfapiSyncFilterBridge(ISyncFilter syncFilter)
        {
            _syncFilter = syncFilter ?? throw new System.ArgumentNullException(nameof(syncFilter));
        }

        /// <summary>
        /// Returns the host filter's answer unchanged, null included.
        /// </summary>
        public bool? AvoidSync(FileSystemPath filePath) => _syncFilter.AvoidSync(filePath);
    }
}
