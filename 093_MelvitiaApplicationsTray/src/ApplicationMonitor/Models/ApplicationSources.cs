namespace Melvitia.Applications.Tray.ApplicationMonitor.Models
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using Autodesk.Common.IO;
    using Autodesk.Extensions;
    using Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization;
    using Melvitia.Common.Utilities.Net;
    using Melvitia.Server.Core.Messaging;
    using Melvitia.Server.Core.Utils;

    /// <summary>
    /// Provides a list of <see cref="ApplicationSource"/>.
    /// </summary>
    internal class ApplicationSources
    {
        /// <summary>
        /// The name of the directory containing our cache.
        /// </summary>
        private readonly string _cloudConfigCacheLocation = Path.Combine(
            Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
            "Autodesk",
            Branding.Properties.Resources.ProductNameShort,
            "CloudConfigCache");

        /// <summary>
        /// Notifies this class when there has been a change to the application source file.
        /// </summary>
        private readonly PublicFileChangeNotifier _fileChangeNotifier;

        /// <summary>
        /// Determines the URL of the application source file to load.
        /// </summary>
        private readonly Uri _fileToDownload;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSources"/> class.
        /// </summary>
        /// <param name="proxyWrapper">Captures how a proxy server should be interacted with to retrieve the file</param>
        /// <param name="installedFilePath">The file path to where this file was originally installed.</param>
        public ApplicationSources(ProxyWrapper proxyWrapper, FilePath installedFilePath)
        {
            // proxyWrapper is not checked here and is passed on as is.
            Check.IsNotNull(installedFilePath, nameof(installedFilePath));
            this._fileToDownload = Melvitia.Applications.Tray.Utilities.TrayConfigurationSettings.ApplicationMonitorSubscriptionSource;
            this._fileChangeNotifier = new PublicFileChangeNotifier(this._fileToDownload, proxyWrapper, new ApplicationSourcesVerifier());
            // The fallback cache lets the configuration load from local data or the installed copy
            // when the download fails.
            this._fileChangeNotifier.ConfigureFallbackCache(new FolderPath(this._cloudConfigCacheLocation), installedFilePath);
            // The handler is subscribed before the first download so later timer-driven downloads
            // reach it.
            this._fileChangeNotifier.DownloadComplete += this.DownloadComplete;

            // we need to do JIT loading of the configuration file.
            // JIT loading won't work for an event driven task that is scheduled to fire when Desktop Connector is completely started
            DownloadCompleteEventArgs initialDownload = this._fileChangeNotifier.DownloadUpdateNow();
            // The first download is processed synchronously so Items is populated before the
            // constructor returns; GetApplicationSourceByProcessName would fail on a null Items
            // otherwise.
            this.DownloadComplete(this._fileChangeNotifier, initialDownload);

            // Periodic checks start only after the initial load has succeeded or thrown.
            this._fileChangeNotifier.StartMonitoring(false, ConfigurationSettings.ApplicationSourcesUpdateInterval);
        }

        /// <summary>
        /// Called when a file needs to be downloaded from the web. This does not always happen with just a change in the
        /// <see cref="_fileChangeNotifier"/>, but happens on a timer interval.
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">Indicates the results of the download</param>
        /// <exception cref="InvalidOperationException">When the cloud file cannot be downloaded</exception>
        private void DownloadComplete(object sender, DownloadCompleteEventArgs e)
        {
            if (e.Result != DownloadFileResult.Success)
            {
                // A failed download is reported but is not fatal on its own, because cached or
                // installed content may still be supplied.
                MessageProcessor.PostRetrieveCloudFileError("ApplicationSources", e.Result.ToString(), this._fileToDownload.ToString(), e.FileContentSource.ToString(), e.Error);
            }

            if (e.FileContentSource == FileContentSource.None)
            {
                // No content from any source is fatal; during construction this exception escapes
                // the constructor.
                throw new InvalidOperationException(Melvitia.Applications.Tray.Properties.Resources.AppBridgesConfigFailed, e.Error);
            }

            // Unchanged content is skipped, so Items keeps the previous configuration.
            if (e.HasChanged)
            {
                Stream fileData = new MemoryStream(Encoding.UTF8.GetBytes(e.FileContents));
                this.Load(fileData);
            }
        }

        /// <summary>
        /// Loads the specified configuration file and populates the <see cref="Items"/> property.
        /// </summary>
        /// <param name="configuration">The serialized version of the xml configuration</param>
        private void Load(Stream configuration)
        {
            Check.IsNotNull(configuration, nameof(configuration));
            XmlSerializer serializer = new XmlSerializer(typeof(Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization.ApplicationSources));

            using (XmlReader xmlReader = XmlReader.Create(configuration))
            {
                var appSources = serializer.Deserialize(xmlReader) as Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization.ApplicationSources;
                // A configuration without applications leaves the previous Items in place rather
                // than clearing it.
                if (appSources?.Applications != null)
                {
                    this.Items = new ObservableCollection<ApplicationSource>(
                    appSources.Applications.Select(a => new ApplicationSource(a)));
                }
            }
        }

        /// <summary>
        /// Gets the ApplicationSources that were loaded from a configuration file. Use the Load method to load those sources.
        /// </summary>
        /// <value>The items.</value>
        public ObservableCollection<ApplicationSource> Items
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets an application source by its process name, without any extension.
        /// </summary>
        /// <param name="processName">Name of the process without any extensions.</param>
        /// <returns>The application sources or null</returns>
        public ApplicationSource GetApplicationSourceByProcessName(string processName)
        {
            // SingleOrDefault throws if two entries share a process name ignoring case;
            // configuration must list each process once.
            return this.Items.SingleOrDefault(i => i.ProcessName.Equals(processName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
