using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using V1500 = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
using System;
using System.Linq;
using ExternalMapping = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExternalMapping;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>Configuration for Low Level Drive Data Source</summary>
    public class DataSourceConfiguration : IDataSourceConfiguration
    {
        /// <summary>
        /// Built only inside the API from the host's initialization data; the login notifier is
        /// handed through to CoreServices.
        /// </summary>
        internal DataSourceConfiguration(V1500.ProviderInitializationInformation initInfo, LoginStatusChangeNotifier loginStatusChangeNotifier)
        {
            this.RootPath = initInfo.RootPath;
            this.WorkspaceLocation = new FolderPath(initInfo.WorkspaceLocation);
            // The host's temporary directory doubles as the icon cache location.
            this.IconCacheDirectory = new FolderPath(initInfo.TemporaryDirectory);

            Id = initInfo.DataSourceInstanceId;
            Name = initInfo.DataSourceInstanceName;
            // Name is assigned first because CoreServices receives it as an argument.
            this.CoreServices = new CoreServices.CoreServices(initInfo.CoreServices, Name, initInfo.ProviderSettings, 
                initInfo.ProviderSecureSettings, initInfo.SingleSignOnEnvironment, loginStatusChangeNotifier);
            // Mappings are copied into arrays so later enumeration does not reach back into the
            // host's collection.
            this.WorkspaceExternalMappings = initInfo.ExternalMappings?.Select(m => new Common.ExternalMapping(m)).ToArray();
            // A missing list becomes an empty sequence, so callers can enumerate without a null
            // check.
            if (this.WorkspaceExternalMappings == null)
            {
                this.WorkspaceExternalMappings = System.Linq.Enumerable.Empty<Common.ExternalMapping>();
            }
            // Same rule as the external mappings: null from the host becomes an empty sequence.
            this.DrivePathMappings = initInfo.ProviderMappings?.Select(m => new DriveMapping(m)).ToArray();
            if (this.DrivePathMappings == null)
            {
                this.DrivePathMappings = System.Linq.Enumerable.Empty<Common.DriveMapping>();
            }
            // ProxySettings is always created, even when the host passes null.
            Proxy = new Common.ProxySettings(initInfo.ProxySettings);
            CoreCultureLanguage = initInfo.CoreIetfLanguageTag;
            ConnectivityState = (Common.ConnectivityState)initInfo.ConnectivityState;
            OldestFileAllowed = initInfo.OldestFileAllowed;
        }

        #region IDataSourceConfiguration members

        /// <summary>The root (eg: "/" or "img://") of the data store.</summary>
        public string RootPath { get; }

        /// <summary>A path to a disk location (FolderPath may be empty), where the data source can store content.</summary>
        public FolderPath WorkspaceLocation { get; }

        /// <summary>A path to a disk location that you can keep existance for while DesktopConnector is running, it can be used for caching of icons (does not need to exist, but should exist).</summary>
        public FolderPath IconCacheDirectory { get; }

        /// <summary>The workspace external mappings for the provider mapped to this data source.
        /// If no external mappings have been mapped, a IEnumerable with zero IExternalMapping items are returned.</summary>
        public System.Collections.Generic.IEnumerable<Common.ExternalMapping> WorkspaceExternalMappings { get; }

        /// <summary>
        /// The drive external mappings for the provider mapped to this data source.
        /// </summary>
        public System.Collections.Generic.IEnumerable<DriveMapping> DrivePathMappings { get; }

        /// <summary>An interface to services provided by the Desktop Connector.</summary>
        public CoreServices.ICoreServices CoreServices { get; }

        /// <summary> /// The unique id of the data source instance. <see cref="IDataSourceConfiguration.Id" />. /// </summary>
        public System.Guid Id { get; set; }

        /// <summary>The name of the data source. This name will be used in the user interface.</summary>
        public string Name { get; }

        /// <summary>Gets the proxy settings of the current machine</summary>
        public Common.ProxySettings Proxy { get; }

        /// <summary>The IETF language tag for the IDSDK Core's assigned language</summary>
        public string CoreCultureLanguage { get; }

        /// <summary>The current connectivity state of the client. Applicable caching providers should return offline content in Offline mode. When the connection changes to offline, all async operations will be called to cancel immediatedly and will not callback. The offline connectivity state is not a promised state, user may choose to be offline while the machine has the network connection and is able to upload data.</summary>
        public Common.ConnectivityState ConnectivityState { get; }

        /// <summary>Oldest file allowed for uploading</summary>
        public DateTime OldestFileAllowed { get; }

        #endregion IDataSourceConfiguration members
    }
}
