/*
 * Builds the request URLs and JSON bodies the file sync client sends, reading host, path and
 * response limit from the tray configuration on every call. The folder, document, sync-status and
 * permission URLs share one shape and differ only in their final segment. The status body gains a
 * permissions entry only when view download is enabled and a permissions token is supplied.
 */
using System;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma.FileSync;
using Melvitia.Common.Contracts.Storage;

namespace Melvitia.Applications.Tray.Implementations.ServiceConfigurations
{
    /// <summary>
    /// 
    /// Settings used by the file sync client to build its requests
    /// 
    /// </summary>
    internal sealed class SyncClientSettings : ISyncClientSettings
    {
        private readonly IViewDownloadSettings _viewDownloadSettings;
        private readonly ITrayConfigurationSettings _trayConfigurationSettings;

        public SyncClientSettings(ITrayConfigurationSettings trayConfigurationSettings, IViewDownloadSettings viewDownloadSettings)
        {
            _viewDownloadSettings = viewDownloadSettings;
            _trayConfigurationSettings = trayConfigurationSettings ?? throw new ArgumentNullException(nameof(trayConfigurationSettings));
        }

        public string ImpersonatedUserId => string.Empty;

        public string GetURLTargetForFolderSync(string projectId)
        {
            return "https://" + _trayConfigurationSettings.FileSyncApiHost + "/" + _trayConfigurationSettings.FileSyncApiPath + "/projects/" + projectId + "/folders:desktop-sync";
        }

        public string GetURLTargetForDocSync(string projectId)
        {
            return "https://" + _trayConfigurationSettings.FileSyncApiHost + "/" + _trayConfigurationSettings.FileSyncApiPath + "/projects/" + projectId + "/documents:desktop-sync";
        }

        public string GetURLTargetForSyncStatus(string projectId)
        {
            return "https://" + _trayConfigurationSettings.FileSyncApiHost + "/" + _trayConfigurationSettings.FileSyncApiPath + "/projects/" + projectId + "/api:desktop-sync-status";
        }

        public string GetURLForFolderPermission(string projectId)
        {
            return "https://" + _trayConfigurationSettings.FileSyncApiHost + "/" + _trayConfigurationSettings.FileSyncApiPath + "/projects/" + projectId + "/permissions:desktop-sync";
        }

        public string GetSyncPostData(string syncToken)
        {
            // A configured limit wins, and with none set 1000 is used, so token "abc" yields
            // {"syncToken":"abc", "limit": 1000}. The doubled braces in the format string produce
            // the literal ones.
            int limit = _trayConfigurationSettings.FileSyncApiResponseLimit.GetValueOrDefault(1000);
            return string.Format("{{\"syncToken\":\"{0}\", \"limit\": {1}}}", syncToken, limit);
        }

        public string GetSyncStatusPostData(string folderSyncToken, string docSyncToken, string permissionsSyncToken = null)
        {
            // Both conditions must hold; otherwise a supplied permissions token is dropped and
            // only the folders and documents entries are sent.
            if (IsViewDownloadEnabled && !string.IsNullOrEmpty(permissionsSyncToken))
            {
                return "[{\"syncToken\":\"" + folderSyncToken + "\", \"referenceId\": \"folders\"}, {\"syncToken\":\"" + docSyncToken + "\", \"referenceId\": \"documents\"}, {\"syncToken\":\"" + permissionsSyncToken + "\", \"referenceId\": \"permissions\"}]";
            }

            return "[{\"syncToken\":\"" + folderSyncToken + "\", \"referenceId\": \"folders\"}, {\"syncToken\":\"" + docSyncToken + "\", \"referenceId\": \"documents\"}]";
        }

        /// <summary>
        /// Read from the view download settings on each access rather than stored at construction.
        /// </summary>
        public bool IsViewDownloadEnabled => _viewDownloadSettings.ViewDownloadEnabled;
    }
}
