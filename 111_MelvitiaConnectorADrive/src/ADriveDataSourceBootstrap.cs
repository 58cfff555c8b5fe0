/*
 * Registers the drive connector as an add-in and connects it to the host's drive data source
 * framework. The static constructor runs process-wide setup once. Each instance builds a connector
 * configuration and creates one ADriveDataSource from it, which becomes the base class's
 * Implementation and is disposed with the bootstrap. HubFilter is handed to that configuration so
 * that only hubs with a known owner reach the connector.
 */
using System;
using System.AddIn;
using System.AddIn.Pipeline;
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Melvitia.Connector.ADrive.SingleSignOn;
using Melvitia.Connector.Forge.Common;

namespace Melvitia.Connector.ADrive
{
    /// <summary>
    /// The UniqueId qualification repeats Constants.ProviderIdString.
    /// </summary>
    [AddIn(Constants.Provider.AddInName, Description = Constants.Provider.Description, Publisher = Constants.Publisher)]
    [QualificationData("UniqueId", "{E964FEB4-53A9-46D0-B2E7-E78E37F1A67F}")]
    public sealed class ADriveDataSourceBootstrap : DriveDataSourceBootstrap, IDisposable
    {
        private readonly ADriveDataSource _aDriveDataSource;

        /// <summary>
        /// Runs once per process, before the first instance is built, so the error-reporting setup
        /// and the logging category shared by all hub data sources are in place before any data
        /// source exists.
        /// </summary>
        static ADriveDataSourceBootstrap()
        {
            CerNetFrameworkOnly.InitializeCer("ADrive");
            HubDataSource.ServiceCallLoggingCategory = "FusionDriveServiceCalls";
        }

        public ADriveDataSourceBootstrap()
        {
            var initializationConfiguration = new ForgeConnectorConfiguration
            {
                ConnectorPermanentId = "{A8F72A66-BCBE-4257-8472-2CBC84541828}",
                IconName = "ADrive.ico",
                HubEditionFilter = HubEditions.Drive,
                HubFilter = HubFilter,
                DefaultRequestIdPrefix = "CDX_DS-DRV_ID-",
                AboutLink = Constants.AboutLink,
                RequestIdName = "DRV",
                SingleSignOnSettingsRetriever = SingleSignOn.SingleSignOn.GetInitializationSettings,
                CanDeleteFolders = true
            };

            // The same object is kept in a field and also exposed through Implementation, so that
            // Dispose can release it.
            _aDriveDataSource = new ADriveDataSource(initializationConfiguration);
            Implementation = _aDriveDataSource;
        }

        public void Dispose()
        {
            _aDriveDataSource?.Dispose();
        }

        /// <summary>
        /// Keeps a hub only when both Owner and OwnerId are set. For example, a shared drive whose
        /// owner has a null user id gets a null OwnerId in DriveHubDetails and is dropped.
        /// </summary>
        internal static IEnumerable<IHubDetails> HubFilter(IEnumerable<IHubDetails> hubDetails)
        {
            return hubDetails.Where(HubHasOwner);
        }

        private static bool HubHasOwner(IHubDetails hub)
        {
            return hub.Owner != null && hub.OwnerId != null;
        }
    }
}
