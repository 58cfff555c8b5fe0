using System;
using System.IO;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.Cryptography;
using Melvitia.Common.Utilities.Net;
using Melvitia.Common.Utilities.Resource;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.WorkspaceMonitor;
using File = System.IO.File;

namespace Melvitia.Server.Core.Service
{

    /// <summary>
    /// Class that handles background download and update for the File System Monitor (FSM) configuration file FileSystemMonitorConfiguration.V3.xml
    /// The file is downloaded at a configured interval and a write is attempted to the local file system cache if there are any changes
    /// </summary>
    sealed class FileSystemMonitorConfigurationUpdater : IFileSystemMonitorConfigurationUpdater, IDisposable
    {
        private readonly PublicFileChangeNotifier _fsmServiceConfigUpdater;
        /// <summary>
        /// Written under the common application data folder, so the location is machine-wide; the
        /// workspace monitor is pointed here after each changed download.
        /// </summary>
        private readonly string _fsmServiceConfigLocation = Path.Combine(
                                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                        "ExampleVendor",
                                        Melvitia.Branding.Properties.Resources.ProductNameAppData,
                                        @"FileSystemMonitorConfiguration.V3.xml");
        private readonly string _fsmInstalledConfigLocation = Path.Combine(Autodesk.Common.IO.Directory.AssemblyDirectory,
                                                                            @"FSM_WindowsService",
                                                                            @"FileSystemMonitorConfig.V3.xml");
        /// <summary>
        /// Per-user cache used by the notifier as the first fallback when the download fails; the
        /// installed copy is the second fallback.
        /// </summary>
        private readonly string _cloudConfigCacheLocation =
            System.IO.Path.Combine(
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                "ExampleVendor",
                Melvitia.Branding.Properties.Resources.ProductNameShort,
                @"CloudConfigCache");

        private readonly Melvitia.Server.Core.WorkspaceMonitor.IMelvitiaWorkspaceMonitor _workspaceMonitor;
        private readonly Uri _fileToDownload;

        public FileSystemMonitorConfigurationUpdater(ProxyWrapper proxyWrapper, IMelvitiaWorkspaceMonitor workspaceMonitor)
        {
            _workspaceMonitor = workspaceMonitor;
            // Downloads are checked against this signature verifier before their contents are
            // reported.
            var xmlSignatureVerifier = new MelvitiaXmlDigitalSignatureVerifier(Resources.CDXPublicKey);
            _fileToDownload = ConfigurationSettings.FileSystemMonitorSubscriptionSource;

            _fsmServiceConfigUpdater = new PublicFileChangeNotifier(_fileToDownload, proxyWrapper, xmlSignatureVerifier);
            _fsmServiceConfigUpdater.ConfigureFallbackCache(new FolderPath(_cloudConfigCacheLocation), new FilePath(_fsmInstalledConfigLocation));
            _fsmServiceConfigUpdater.DownloadComplete += DownloadComplete;
        }

        /// <summary>
        /// Start the configuration updater which will cause it to write to disk at the configured interval
        /// </summary>
        public void Start()
        {
            // The first argument is passed as false so the periodic timer does not download at
            // once; the explicit download below covers start-up instead.
            _fsmServiceConfigUpdater.StartMonitoring(false, ConfigurationSettings.FileSystemMonitorUpdateInterval);
            // Update once at service start-up
            var firstDownloadArgs = _fsmServiceConfigUpdater.DownloadUpdateNow();
            // The handler is called directly because the result of DownloadUpdateNow is returned
            // here rather than raised through the event.
            DownloadComplete(_fsmServiceConfigUpdater, firstDownloadArgs);
        }

        /// <summary>
        /// Handler for PublicFileChangeNotifier.DownloadComplete.  It tries to update the local FSM configuration file if 
        /// the downloaded contents have changed
        /// </summary>
        private void DownloadComplete(object sender, DownloadCompleteEventArgs e)
        {
            // A failed download is reported but does not return early: the event can still carry
            // fallback contents with HasChanged set, and those are still written.
            if (e.Result != DownloadFileResult.Success)
            {
                MessageProcessor.PostRetrieveCloudFileError("FileSystemMonitor", e.Result.ToString(),
                    _fileToDownload.ToString(), e.FileContentSource.ToString(), e.Error);
            }

            // The file is only rewritten when the contents differ, so the monitor is not
            // re-pointed on every interval.
            if (e.HasChanged)
            {
                // Create the local directories if they don't already exist
                FileInfo fileInfo = new FileInfo(_fsmServiceConfigLocation);
                if (fileInfo.Directory != null && !fileInfo.Directory.Exists)
                {
                    fileInfo.Directory.Create();
                }
                // WriteAllText overwrites the whole file; an IO failure here propagates to the
                // caller, which during Start is the service start-up path.
                File.WriteAllText(_fsmServiceConfigLocation, e.FileContents);
                _workspaceMonitor.WorkspaceMonitor.SetConfigurationLocation(_fsmServiceConfigLocation);
            }
        }

        public void Dispose()
        {
            _fsmServiceConfigUpdater?.Dispose();
        }
    }
}
