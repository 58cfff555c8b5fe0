/*
 * Registers the Drive data source factory as an add-in and supplies the factory's configuration
 * and services. The bootstrap constructor builds a factory configuration that names the drive, the
 * online and offline provider ids, the icon, the request id prefix and the hub filters. It then
 * passes the resulting factory to the base as its implementation. The factory declares which
 * property definitions are available, which are active by default and which appear in tooltips. It
 * also creates hub caches on demand, reusing one drive info cache and one lazily built service
 * provider per factory instance.
 */
namespace Melvitia.Connector.ADrive
{
    using System;
    using System.AddIn;
    using System.Collections.Generic;
    using Autodesk.Common.Windows.Extensions;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory;
    using Melvitia.Connector.Forge.Common;
    using Melvitia.Connector.Forge.Common.Settings;
    using Melvitia.Connector.ADrive.DriveMicroService;
    using Melvitia.Connector.ADrive.Properties;
    using Microsoft.Extensions.DependencyInjection;
    using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
    using Autodesk.DesktopConnector.DataSources.API.Common;

    [AddIn("Drive Factory", Description = "Information about the Drive Data Source Factory", Publisher = "Autodesk, Inc.")]
    public sealed class ADriveTeamDataSourceFactoryBootstrap : DriveDataSourceFactoryBootstrap
    {
        public ADriveTeamDataSourceFactoryBootstrap()
        {
            CerNetFrameworkOnly.InitializeCer("ADriveFactory");

            // Configuration is fixed at construction, so each value here, such as the request id
            // prefix and the logging category, applies to every data source this factory produces.
            DriveDataSourceFactory factory = new ADriveDataSourceFactory(
                new ForgeConnectorFactoryConfiguration(
                    driveName: "Drive",
                    rootFolderName: "ADrive",
                    dataSourceType: "Autodesk.DataSourceType.Drive",
                    providerId: Melvitia.Connector.ADrive.Constants.ProviderId,
                    offlineProviderId: Melvitia.Connector.ADrive.Constants.OfflineProviderId,
                    loggingCategory: "ADriveServiceCalls",
                    icon: Resources.ADrive.ToByteArray(),
                    defaultRequestIdPrefix: "CDX_DS-DRV_ID-",
                    requestIdName: "DRV",
                    hubEditionFilter: HubEditions.Team,
                    hubFilter: ADriveDataSourceBootstrap.HubFilter,
                    singleSignOnSettingsRetriever: Melvitia.Connector.ADrive.SingleSignOn.SingleSignOn.GetInitializationSettings
                                    ));

            Implementation = factory;
        }
    }

    public sealed class ADriveDataSourceFactory : ForgeDataSourceFactoryBase
    {
        /// <summary>
        /// Null until the first call to GetServiceProvider, then reused for the factory's lifetime.
        /// </summary>
        private IServiceProvider _serviceProvider;

        /// <summary>
        /// Created at most once, inside _driveInfoCacheLock, and then wrapped by every hub cache
        /// this factory returns.
        /// </summary>
        private IDriveInfoCache _driveInfoCache;
        private readonly object _driveInfoCacheLock = new object();

        public ADriveDataSourceFactory(IForgeConnectorFactoryConfiguration connectorFactoryConfiguration) : base(connectorFactoryConfiguration)
        {
        }

        protected override void GetAllPropertyDefinitionEnumerables(out IEnumerable<PropertyDefinition> availableProperties, out IEnumerable<PropertyDefinition> defaultActiveProperties, out IEnumerable<PropertyDefinition> tooltipProperties)
        {
            var titleProperty = CreateTitleProperty();

            var createdByProperty = CreateCreatedByProperty();

            var fileSizeProperty = CreateFileSizeProperty();

            var lastModifiedDateProperty = CreateLastModifiedDateProperty();

            var objectTypeProperty = CreateObjectTypeProperty();

            var objectIdProperty = CreateObjectIdProperty();

            var objectVersionIdProperty = CreateObjectVersionIdProperty();

            var localStateIdProperty = CreateLocalStateIdProperty();

            var statusIcons = CommonPropertyDefinitions.StatusIcons;
            var localStateIconEnum = CommonPropertyDefinitions.LocalStateIconEnum;
            // Marks the status icon column as derived from the local state icon enum, which is why
            // both definitions appear in availableProperties below.
            statusIcons.DerivedPropertyIds = new[] { localStateIconEnum.Id };

            // The default-active and tooltip arrays below reuse these same instances and are
            // subsets of this list, so removing a definition here should also remove it there.
            availableProperties = new[]
            {
                localStateIdProperty,
                statusIcons,
                titleProperty,
                createdByProperty,
                fileSizeProperty,
                lastModifiedDateProperty,
                objectTypeProperty,
                objectIdProperty,
                objectVersionIdProperty,
                localStateIconEnum
            };

            defaultActiveProperties = new[]
            {
                statusIcons,
                createdByProperty,
                fileSizeProperty
            };

            tooltipProperties = new[]
            {
                localStateIconEnum,
                createdByProperty,
                fileSizeProperty
            };
        }

        public override IHubCache CreateHubCache(ExecutionContext executionContext)
        {
            // The lock makes the null check and the creation one step, so concurrent callers
            // cannot build two drive info caches. Each call still returns a fresh hub cache around
            // the shared one.
            lock (_driveInfoCacheLock)
            {
                if (_driveInfoCache == null)
                {
                    // GetRequiredService throws if IDriveMicroService is not registered; the
                    // registration is done in GetServiceProvider.
                    var driveMicroService = GetServiceProvider().GetRequiredService<IDriveMicroService>();
                    _driveInfoCache = new DriveInfoCache(driveMicroService, CoreServices.SingleSignOnService);
                }

                return new DriveMicroServiceHubCache(new ServerSettings(), _driveInfoCache, CoreServices.SingleSignOnService);
            }
        }

        public IServiceProvider GetServiceProvider()
        {
            // The container is built on first use. Calls coming from CreateHubCache reach this
            // point while holding _driveInfoCacheLock.
            if (_serviceProvider == null)
            {
                var services = new ServiceCollection();
                // This registration is what CreateHubCache resolves as IDriveMicroService, tied to
                // the core single sign-on service.
                services.AddDriveMicroServiceThreeLegged(CoreServices.SingleSignOnService);
                _serviceProvider = services.BuildServiceProvider();
            }

            return _serviceProvider;
        }
    }
}
