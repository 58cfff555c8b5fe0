using System;
using Autodesk.Common.Logging;
using Melvitia.FileSystem.Common.Contracts;
using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    /// <summary>
    /// Produces a browser address for a hub, project item or file, or null when none can be formed.
    /// </summary>
    internal sealed class GetViewOnlineUrlImplementation : IGetViewOnlineUrlImplementation
    {
        private readonly IProjectInfoCacheReader projectInfoCache;
        private readonly IRemoteFileSystemSettings remoteSettings;
        private readonly ILogger logger;

        public GetViewOnlineUrlImplementation(
            IProjectInfoCacheReader projectInfoCache,
            IRemoteFileSystemSettings remoteSettings,
            ILogger logger)
        {
            this.projectInfoCache = projectInfoCache ?? throw new ArgumentNullException(nameof(projectInfoCache));
            this.remoteSettings = remoteSettings ?? throw new ArgumentNullException(nameof(remoteSettings));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <inheritdoc/>       
        public string Execute(FileSystemId fileId)
        {
            // Set in both the success and error paths so a single return point serves both.
            string url;
            try
            {
                var fileData = MetaData.Deserialize(fileId.MetaData);
                if (fileData.Format == MetaDataFormat.Hub)
                {
                    // If the Hub's metadata includes a Web URL, return it.
                    // Don't construct a web URL ourselves as we can't assume that syncHub corresponds to a real hub.
                    var hubMetadata = L2FSMetaData.DeserializeHubData(fileData);
                    string hubWebUrl = hubMetadata.HubWebUrl;
                    if (string.IsNullOrEmpty(hubWebUrl))
                    {
                        return null;
                    }

                    return hubWebUrl;
                }

                // Ask the project info cache for the Web URL of the project.
                var projectInfo = this.projectInfoCache.Get(fileId);
                string projectWebUrl = projectInfo.ProjectWebUrl;
                if (string.IsNullOrEmpty(projectWebUrl))
                {
                    return null;
                }

                // Ask the settings to construct a Web URL to the item.
                url = this.remoteSettings.ConstructItemWebUri(projectWebUrl, fileId.UniqueId.Value).ToString();
            }
            catch (Exception ex) when (ex is UriFormatException || ex is JsonException)
            {
                logger.Log(LogType.Error, ex, "Failed to get view online URL for item {FileId}; item metadata is invalid", new object[] { fileId });
                url = null;
            }

            return url;
        }
    }
}
