using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
using System;
using System.AddIn.Pipeline;
using System.Linq;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Describes a provider instance at startup: root path, workspace and temp folders, mappings,
    /// settings, services, proxy, language, connectivity and cache cutoff. Equality uses RootPath,
    /// the TemporaryDirectory path and ExternalMappings only.
    /// </summary>
    [Serializable]
    public struct ProviderInitializationInformation
    {
        /// <summary>
        /// Gets the root path, such as SP:// for data source.
        /// Any paths within the data source, will have this prefix.
        /// An example of a path would be:
        /// SP://CoreLibrary/BusinessApps/Deploy/DataSources/SL.III.IndicatorPerformance/Code/IndicatorPerformance.sln
        /// </summary>
        public string RootPath { get; set; }

        /// <summary>
        /// An GUID that represents and uniquely identifies a data source instance.
        /// This value is the DriveId of the drive SAD object
        /// </summary>
        public Guid DataSourceInstanceId { get; set; }

        /// <summary>
        /// Gets the Data Source Instance name
        /// </summary>
        public string DataSourceInstanceName { get; set; }

        /// <summary>
        /// Gets the Core's Workspace folder path.
        /// </summary>
        public FolderPath WorkspaceLocation { get; set; }

        /// <summary>
        /// Gets an array of ExternalMapping describing exberternal
        /// locations that have been mapping by the provider,
        /// for example, an Excel Services Attachment folder that
        /// would map an Excel Services attachment to a file location.
        /// 
        /// </summary>
        public ExternalMapping[] ExternalMappings { get; set; }

        /// <summary>
        /// Gets the Array of ExternalMappings
        /// </summary>
        public ExternalMapping[] ProviderMappings { get; set; }

        /// <summary>
        /// Gets a write-enabled temporary location to work with files in.
        /// </summary>
        public FolderPath TemporaryDirectory { get; set; }

        /// <summary>
        /// Gets an access point to core services for the provider.
        /// <see cref="ICoreServices"/>
        /// </summary>
        public ICoreServices CoreServices { get; set; }

        /// <summary>
        /// Provider Settings - read only settings for the provider.
        /// </summary>
        public ISettingsProvider ProviderSettings { get; set; }

        /// <summary>
        /// Provider Secure Settings - read write settings for the provider.
        /// </summary>
        public ISecureSettingsProvider ProviderSecureSettings { get; set; }

        /// <summary>
        /// The proxy settings that can be optionally specified for an internet based connection.
        /// </summary>
        public ProxySettings ProxySettings { get; set; }

        /// <summary>
        /// The current language that can be used for localization, specified
        /// in IETF language tag.
        /// </summary>
        public string CoreIetfLanguageTag { get; set; }

        /// <summary>
        /// Connectivity at startup; the enum values are defined in
        /// ProviderInitializationInformation.cs.
        /// </summary>
        public ConnectivityState ConnectivityState { get; set; }

        /// <summary>
        /// Gets the oldest file allowed to be cached as determined
        /// by the cache policy set in Settings->Options.
        /// </summary>
        public DateTime OldestFileAllowed { get; set; }

        /// <summary>
        /// Single sign-on environment the host runs under. The same type also appears in
        /// HostInformation.
        /// </summary>
        public SingleSignOnEnvironment SingleSignOnEnvironment { get; set; }

        #region Constructor

        /// <summary>
        /// Every member is assigned from its parameter unchanged. Nothing is copied or validated,
        /// so arrays and service references are shared with the caller.
        /// </summary>
        public ProviderInitializationInformation(
            string rootPath,
            FolderPath workspaceLocation,
            FolderPath temporaryDirectory,
            Guid dataSourceInstanceId,
            string dataSourceInstanceName,
            ICoreServices coreServices,
            ExternalMapping[] externalMappings,
            ExternalMapping[] providerMappings,
            ISettingsProvider providerSettings,
            ISecureSettingsProvider providerSecureSettings,
            ProxySettings proxySettings,
            string coreIetfLanguageTag,
            ConnectivityState connectivityState,
            DateTime oldestFileAllowed,
            SingleSignOnEnvironment singleSignOnEnvironment)
        {
            this.RootPath = rootPath;
            this.WorkspaceLocation = workspaceLocation;
            this.TemporaryDirectory = temporaryDirectory;
            this.ExternalMappings = externalMappings;
            this.ProviderMappings = providerMappings;
            this.CoreServices = coreServices;
            this.DataSourceInstanceId = dataSourceInstanceId;
            this.DataSourceInstanceName = dataSourceInstanceName;
            this.ProviderSettings = providerSettings;
            this.ProviderSecureSettings = providerSecureSettings;
            this.ProxySettings = proxySettings;
            this.CoreIetfLanguageTag = coreIetfLanguageTag;
            this.ConnectivityState = connectivityState;
            this.OldestFileAllowed = oldestFileAllowed;
            this.SingleSignOnEnvironment = singleSignOnEnvironment;
        }

        #endregion

        #region Equality

        public override bool Equals( object obj )
        {
            if(!( obj is ProviderInitializationInformation ))
                return false;

            ProviderInitializationInformation item = (ProviderInitializationInformation)obj;

            // Null values compare equal only to null values. Mappings are
            // compared in order with ExternalMapping.Equals, so the same mappings in a different
            // order compare unequal.
            return string.Equals(RootPath, item.RootPath)
                   && string.Equals(TemporaryDirectory.Value, item.TemporaryDirectory.Value)
                   && (ExternalMappings == null || item.ExternalMappings == null
                       ? ExternalMappings == item.ExternalMappings
                       : ExternalMappings.SequenceEqual(item.ExternalMappings));
        }

        public static bool operator == (ProviderInitializationInformation item1, ProviderInitializationInformation item2)
        {
            return item1.Equals(item2);
        }

        public static bool operator != (ProviderInitializationInformation item1, ProviderInitializationInformation item2)
        {
            return ! item1.Equals(item2);
        }

        /// <summary>
        /// Hashes RootPath alone. That is consistent with Equals because RootPath is one of the
        /// compared fields.
        /// </summary>
        public override int GetHashCode()
        {
            return RootPath.GetHashCode();
        }

        #endregion
    }
}
