/*
 * Turns a drive description into two saved data source instances, a visible one for the drive and
 * a workspace one, then gets providers for both and connects them. CreateDrive runs the whole
 * sequence under one static lock. It checks the user ids and builds the workspace instance first,
 * because the drive instance needs that instance's root item id. It then copies the mappings
 * across, saves the drive instance, and gets or creates the primary provider, creating a workspace
 * provider only if the primary one has none. Finally it hands the collected providers to the host
 * and waits for the connection. MafToConfigConverters translates the drive's property definitions
 * and mappings into configuration types.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Common;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Configuration;
using Melvitia.Server.Core.Providers;
using ContractsWorkspaceEntity = Melvitia.Common.Contracts.FileSystem.Common.VirtualFileSystemType;
using Provider = Melvitia.Common.Contracts.Interfaces.IPropertyDefinition;
using CoreProvider = Melvitia.Server.Core.Providers.ICoreProvider;
using ExternalMapping = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExternalMapping;
using CoreConfigurationPropertyDataType = Melvitia.Server.Core.Configuration.PropertyDataType;
using CoreConfigurationProperty = Melvitia.Server.Core.Configuration.Property;
using PropertyDataType = Melvitia.Common.Contracts.Currency.PropertyDataType;
using IMapping = Melvitia.Server.Core.Configuration.IMapping;
using IDataSourceInstance = Melvitia.Server.Core.Configuration.IDataSourceInstance;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.Server.Core.DataSourceHost
{
    internal class DriveCreator
    {
        /// <summary>
        /// Static, so it serializes CreateDrive across every DriveCreator instance in the process,
        /// not just per object.
        /// </summary>
        private static readonly object _configManagerLock = new object();
        private readonly IDataSourceConnectorFactory _factory;
        private readonly DataSourceHost _host;
        private readonly IFacilities _facilities;

        /// <summary>
        /// CreateDrive returns DriveNotCreated only when the drive has no display name; the other
        /// two follow the reuse flag reported by the host.
        /// </summary>
        public enum DriveCreationStatus
        {
            DriveCreated = 0,
            DriveReused = 1,
            DriveNotCreated = 2,
        }

        /// <summary>
        /// facilities is not checked here; CreateDrive reads its UserSettings and workspace
        /// monitor, and CreateWorkspaceInstanceFromDrive reads its WorkspaceManager.
        /// </summary>
        public DriveCreator(DataSourceHost host, IDataSourceConnectorFactory factory, IFacilities facilities)
        {
            if (host == null)
                throw new ArgumentNullException(nameof(host));
            if (factory == null)
                throw new ArgumentNullException(nameof(factory));

            this._factory = factory;
            this._host = host;
            this._facilities = facilities;
        }

        /// <summary>
        /// Creates a drive and builds a workspace instance that will be associated to it.
        /// </summary>
        /// <param name="executionContext">Current execution context</param>
        /// <param name="userId">current user id</param>
        /// <param name="drive">drive that will be used to initialize the datasource instance</param>
        /// <param name="driveType">Type of drive being created. Fixed drives will have a workspace that keeps the same name</param>
        /// <returns>Status - whether drive was created or re-used</returns>
        public DriveCreationStatus CreateDrive(CoreExecutionContext executionContext, string userId, IDrive drive, DriveType driveType)
        {
            lock (_configManagerLock)
            {
                // Rejects a drive whose non-empty user id differs, ignoring case, from userId;
                // "U1" against "u1" passes.
                if (!string.IsNullOrEmpty(drive.UserId) && !drive.UserId.Equals(userId, StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentOutOfRangeException(nameof(drive), string.Format(CultureInfo.CurrentCulture, "Drive userId ({0}) must equal the userId ({1}) passed to the method", drive.UserId, userId));
                // Covers the case the first check lets through: exactly one side empty, e.g.
                // drive.UserId empty with userId "u1", or the reverse; both empty is accepted.
                if (string.IsNullOrEmpty(drive.UserId) != string.IsNullOrEmpty(userId))
                    throw new ArgumentOutOfRangeException(nameof(drive), string.Format(CultureInfo.CurrentCulture, "Drive userId ({0}) must equal the userId ({1}) passed to the method", drive.UserId, userId));
                //Cannot create a datasource instance without a name
                if (string.IsNullOrEmpty(drive.DisplayName))
                    return DriveCreationStatus.DriveNotCreated;

                //to be filled with halfway creted providers during datasource creation
                ConcurrentDictionary<Guid, CoreProvider> providerToCleanUp = new ConcurrentDictionary<Guid, CoreProvider>();

                //setup new datasource instnace and worskpace instance
                var workspaceDataSourceInstance = CreateWorkspaceInstanceFromDrive(drive, userId, driveType);
                // Must follow the workspace instance, since CreateInstanceFromDrive uses that
                // instance's RootItem.Id as the drive instance's workspace path.
                var dataSourceInstance = CreateInstanceFromDrive(drive, workspaceDataSourceInstance, userId, driveType);

                //exchange the mapping data
                //since workspace instances will never store directly on the workspace (no mappings or filtered data in workspace instances)
                workspaceDataSourceInstance.ExternalMappings = dataSourceInstance.ExternalMappings;
                // Both collections were built from ConvertMafMappingsToConfigurationMappings(null)
                // in CreateInstanceFromDrive, so at this point they are empty.
                workspaceDataSourceInstance.ProviderMappings = dataSourceInstance.ProviderMappings;

                //mark the new datasource as visible to the end user
                dataSourceInstance.Visible = true;
                dataSourceInstance.IsFixedDrive = (driveType == DriveType.Fixed);
                // Saved with Visible and IsFixedDrive already set, and before the host is asked
                // for a provider for it.
                dataSourceInstance.SaveInstance();


                bool driveReused;

                // The host fills providerToCleanUp with any providers it creates and sets
                // driveReused, which alone decides the status returned at the end.
                var primaryProvider = _host.GetOrCreatePrimaryInstance(executionContext, dataSourceInstance, providerToCleanUp, _facilities.UserSettings.ConnectivityState, out driveReused);
                var workspaceProvider = primaryProvider.Workspace;
                // The primary provider may already carry a workspace; only when it does not is a
                // provider obtained from the workspace instance, and that call adds to the same
                // dictionary.
                if (workspaceProvider == null)
                {
                    //do not connect the workspace yet since it has no mapped files (just an
                    //empty root) and will not properly get connected
                    workspaceProvider = _host.GetOrCreateWorkspaceInstance(executionContext, workspaceDataSourceInstance, providerToCleanUp);
                }

                // Called after both provider calls, so providers created by either one are passed
                // on together.
                _host.AddProviders(providerToCleanUp);

                Dictionary<string, IDataSourceInstance> instances = new Dictionary<string, IDataSourceInstance>(StringComparer.OrdinalIgnoreCase);
                instances.Add(dataSourceInstance.Id, dataSourceInstance);
                instances.Add(workspaceDataSourceInstance.Id, workspaceDataSourceInstance);

                 // WaitSynchronously blocks while the lock is held, so any other CreateDrive waits
                 // until this connection finishes or throws.
                 _host.ConnectInstanceToWorkspaceAsync(executionContext, 
                        primaryProvider, 
                        workspaceProvider, 
                        workspaceDataSourceInstance.RootItem.Id,
                        null, null, 
                        true)
                    .WaitSynchronously();


                // Only simple virtual file systems have their workspace root added to the folder
                // monitor here.
                if (primaryProvider.VirtualFileSystemType == ContractsWorkspaceEntity.Simple) //simple doesn't use cesvcs or go through sync code
                {
                    //enqueue workspace file change monitor only on melvitia direct
                    _facilities.MelvitiaWorkspaceMonitor.AddFolderToMonitor(workspaceProvider.Root.Id);
                }
                return driveReused ? DriveCreationStatus.DriveReused : DriveCreationStatus.DriveCreated;
            }
        }

        /// <summary>
        /// Builds the workspace path as WorkspacePath, then the factory's DisplayName, then the
        /// sanitized drive name, e.g. base W, factory F and name Proj give W\F\Proj with instance
        /// name "Proj-workspace". A non-empty drive.WorkspaceLocation.Value replaces that path
        /// entirely, and the same path is passed for both path arguments.
        /// </summary>
        internal IDataSourceInstance CreateWorkspaceInstanceFromDrive(IDrive drive, string userId, DriveType driveType)
        {
            //give the workspace instance a bogus Guid so that it creates a new instance every time
            //this will only be used when it creates a new drive.
            var workspaceInstanceGuid = new Guid("FB56F0D8-9804-4876-97B7-45A33F989B46");

            //create a configuration name that doesn't contain invalid file name characters
            var configurationName = Autodesk.Common.IO.File.RemoveInvalidFileNameCharacters(drive.DisplayName);

            //setup the configuration data from the drive data
            var workspaceExternalMappings = MafToConfigConverters.ConvertMafMappingsToConfigurationMappings(null);
            // null input yields empty sequences, so the workspace instance starts with no
            // mappings.
            var workspaceProviderMappings = MafToConfigConverters.ConvertMafMappingsToConfigurationMappings(null);
            string workspaceToUseHashedPath = Path.Combine(_facilities.WorkspaceManager.WorkspacePath, _factory.DisplayName, configurationName);
            if (!String.IsNullOrEmpty(drive.WorkspaceLocation.Value))
            {
                workspaceToUseHashedPath = drive.WorkspaceLocation.Value;
            }
            // Only Fixed drives get a static workspace; any other DriveType passes false.
            bool staticWorkspace = driveType == DriveType.Fixed;
            return _host.ConfigurationManager.Admin.CreateStaticDataSourceInstance(workspaceInstanceGuid, configurationName + "-workspace", workspaceToUseHashedPath, workspaceToUseHashedPath, userId,
                false, null, null, null, null, null,
                workspaceExternalMappings, workspaceProviderMappings, false, staticWorkspace, true);
        }

        internal IDataSourceInstance CreateInstanceFromDrive(IDrive drive, IDataSourceInstance workspaceInstance, string userId, DriveType driveType)
        {
            // The instance id comes from the connector factory's UniqueId, not from the drive.
            var instanceGuid = _factory.UniqueId;

            //maps the configuration data from the drive being created
            IEnumerable<CoreConfigurationProperty> configAvailableProperties = MafToConfigConverters.ConvertMafPropertiesToConfigurationProperties(drive.AvailableProperties);
            // The lookup ignores case. AvailableProperties must be non-null here, and a duplicate
            // id in it makes ToDictionary throw ArgumentException.
            Dictionary<string, Provider> propertyDefinitionMap = drive.AvailableProperties.ToDictionary(p => p.Id, p => p, StringComparer.OrdinalIgnoreCase);
            // Each default active id must exist in AvailableProperties, or the indexer throws
            // KeyNotFoundException. ToArray runs the lookups now and keeps the default order.
            IEnumerable<CoreConfigurationProperty> configActiveProperties = MafToConfigConverters.ConvertMafPropertiesToConfigurationProperties(drive.DefaultActivePropertyIds.Select(p => propertyDefinitionMap[p]).ToArray());
            IEnumerable<CoreConfigurationProperty> configTooltipProperties = MafToConfigConverters.ConvertMafPropertiesToConfigurationProperties(drive.TooltipProperties);
            IEnumerable<CoreConfigurationProperty> configDetailsPanelProperties = MafToConfigConverters.ConvertMafPropertiesToConfigurationProperties(drive.DetailsPanelProperties);
            IEnumerable<KeyValuePair<string, string>> configSettings = null;
            // With no settings, null is passed on; otherwise the Select stays lazy and is
            // evaluated only when the configuration code enumerates it.
            if(drive.Settings != null)
            {
                configSettings = drive.Settings.Select(s => new KeyValuePair<string, string>(s.Key, s.Value));
            }
            IEnumerable<IMapping> configExternalMappings = MafToConfigConverters.ConvertMafMappingsToConfigurationMappings(null);
            IEnumerable<IMapping> configProviderMappings = MafToConfigConverters.ConvertMafMappingsToConfigurationMappings(null);
            bool staticWorkspace = driveType == DriveType.Fixed;
            // The drive's RootId is the instance path and the workspace instance's root item id is
            // its workspace path; mappings start empty, as for the workspace instance.
            return _host.ConfigurationManager.Admin.CreateStaticDataSourceInstance(instanceGuid, drive.DisplayName, drive.RootId, workspaceInstance.RootItem.Id, userId,
                true, configAvailableProperties, configActiveProperties, configTooltipProperties, configDetailsPanelProperties, configSettings,
                configExternalMappings, configProviderMappings, true, staticWorkspace, false);
        }

        /// <summary>
        /// A container for mapping MAF and configuration types
        /// </summary>
        internal static class MafToConfigConverters
        {
            /// <summary>
            /// null gives an empty sequence rather than null; each mapping keeps RelativePath and
            /// moves SourcePath into Source.
            /// </summary>
            public static IEnumerable<IMapping> ConvertMafMappingsToConfigurationMappings(IEnumerable<ExternalMapping> mafMappings)
            {
                if (mafMappings == null)
                    return Enumerable.Empty<IMapping>();

                var configMappings = new List<IMapping>();
                foreach (var mafMapping in mafMappings)
                    configMappings.Add(new Mapping { RelativePath = mafMapping.RelativePath, Source = mafMapping.SourcePath });
                return configMappings;
            }

            /// <summary>
            /// Returns an empty list, never null, for null input, so callers can enumerate the
            /// result directly.
            /// </summary>
            public static IEnumerable<CoreConfigurationProperty> ConvertMafPropertiesToConfigurationProperties(IEnumerable<Provider> propertyDefinitions)
            {
                var configProperties = new List<CoreConfigurationProperty>();
                if (propertyDefinitions == null)
                    return configProperties;
                foreach (var propertyDefinition in propertyDefinitions)
                    configProperties.Add(ConvertMafPropertyToConfigurationProperty(propertyDefinition));
                return configProperties;
            }

            /// <summary>
            /// DisplayDataType and ValueDataType go through the enum mapping below, so an unmapped
            /// type throws here.
            /// </summary>
            private static CoreConfigurationProperty ConvertMafPropertyToConfigurationProperty(Provider propertyDefinition)
            {
                return new CoreConfigurationProperty
                {
                    FormatString = propertyDefinition.FormatString,
                    Id = propertyDefinition.Id,
                    DisplayDataType = ConvertMafPropertyDataTypeToConfigurationPropertyDataType(propertyDefinition.DisplayDataType),
                    ValueDataType = ConvertMafPropertyDataTypeToConfigurationPropertyDataType(propertyDefinition.ValueDataType),
                    IsVisible = propertyDefinition.IsVisible,
                    DerivedPropertyIds = propertyDefinition.DerivedPropertyIds
                };
            }

            /// <summary>
            /// Maps the six matching members by name; any other value throws
            /// ArgumentOutOfRangeException, which propagates out of CreateInstanceFromDrive and so
            /// out of CreateDrive.
            /// </summary>
            private static CoreConfigurationPropertyDataType ConvertMafPropertyDataTypeToConfigurationPropertyDataType(PropertyDataType dataType)
            {
                switch (dataType)
                {
                    case PropertyDataType.Boolean:
                        return CoreConfigurationPropertyDataType.Boolean;
                    case PropertyDataType.DateTime:
                        return CoreConfigurationPropertyDataType.DateTime;
                    case PropertyDataType.Decimal:
                        return CoreConfigurationPropertyDataType.Decimal;
                    case PropertyDataType.ImageInfo:
                        return CoreConfigurationPropertyDataType.ImageInfo;
                    case PropertyDataType.Long:
                        return CoreConfigurationPropertyDataType.Long;
                    case PropertyDataType.String:
                        return CoreConfigurationPropertyDataType.String;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(dataType), string.Format(CultureInfo.CurrentCulture, "Unknown datatype of {0}", dataType.ToString()));
                }
            }
        }
    }
}
