/*
 * Keeps the registry of data source instances, whose configuration lives in one subfolder per
 * instance under a configured directory, and reads and writes the separate data source bridge
 * file. The constructor resolves the directories and fails if the instance directory setting is
 * blank; InitializeAsync must then run before the registry holds anything, loading each
 * subfolder's Instance.xml plus an optional secure.xml on a worker thread. Instances are created
 * from admin values by building a serialization object, writing it to disk and reading it back, so
 * created and loaded instances go through the same deserialization path. Deletion removes the
 * registry entry and the instance's folder, and bridge configuration is read and written whole as
 * one XML list.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Autodesk.Common.Exceptions;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities;
using Melvitia.Server.Core.Configuration.Serialization;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Utils;
using ConfigurationSettings = Melvitia.Server.Core.Utils.ConfigurationSettings;
using DataSourceInstanceAdminProperty3 = Melvitia.Server.Core.Configuration.Serialization.DataSourceInstanceAdminProperty3;

namespace Melvitia.Server.Core.Configuration
{
    /// <summary>
    /// Central point for configuration of the Melvitia system that reads all admin configuration
    /// files and provides easy access to the Configuration.
    /// </summary>
    /// <remarks>
    /// The constructor of this singleton is called before TrayNotifier is initialized.  This is important as none of the properties should require
    /// TrayNotifier until they are called either in the loop or when populating the context menu.
    /// </remarks>
    internal class ConfigurationManager : IConfigurationManager, IAdminConfigurationManager,
        IDataSourceBridgeConfigurationManager
    {
        /// <summary>
        /// Folder that provider and external mappings send files to when no "*" mapping was
        /// supplied; the separator is appended where it is used.
        /// </summary>
        internal const string DefaultMappedFileDestination = "Related data";

        /// <summary>
        /// Root folder holding one subfolder per instance; resolved once in the constructor and
        /// never changed.
        /// </summary>
        private readonly string _configDirectoryDataSourceInstances;

        /// <summary>
        /// Registry of loaded and serialized instances, keyed by instance Id without regard to
        /// case, so Ids that differ only in case share one entry.
        /// </summary>
        private readonly Dictionary<string, IDataSourceInstance> _dataSourceInstances;

        /// <summary>
        /// Responsible for all logging of this class
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Constructor.  See <see cref="ConfigurationManager"/> class summary for considerations when modifying.
        /// </summary>
        public ConfigurationManager()
        {
            // Set through Admin, which returns this object, because these properties are explicit
            // interface implementations with no other setter.
            Admin.PipelineDirectory = Autodesk.Common.IO.Directory.AssemblyDirectory;
            Admin.DataSourceProvidersDirectory = Path.Combine(Admin.PipelineDirectory, "Addins");

            // The registry is created before the folder lookup, which can throw a
            // ConfigurationErrorsException and abort construction.
            _dataSourceInstances = new Dictionary<string, IDataSourceInstance>(StringComparer.OrdinalIgnoreCase);
            _configDirectoryDataSourceInstances = GetDataSourceInstancesFolder();
            // The logger can be null when no global logger exists, so every use below goes through
            // the null-conditional operator.
            _logger = Logging.Logger?.CreateContextLogger(Tags.DriveConfiguration);
        }

        /// <summary>
        /// Loads the registry from disk; must complete before AllDataSourceInstances reflects
        /// anything saved earlier.
        /// </summary>
        public async Task InitializeAsync()
        {
            if (Directory.Exists(_configDirectoryDataSourceInstances))
            {
                // Reading and parsing every Instance.xml is blocking file work, so it runs on the
                // thread pool rather than the caller's context.
                await Task.Run(LoadConfiguration);
            }
            else
            {
                // A missing directory only produces a warning and leaves the registry empty; it is
                // not created here, and CreateSerializedInstance creates it on the first write.
                _logger?.Log(LogType.Warning, "Configuration directory {DirName} does not exist",
                                   _configDirectoryDataSourceInstances);
            }
        }

        #region Implementation of IConfigurationManager

        /// <summary>
        /// Get the Administration Configuration Manager for manipulation of this Configuration.
        /// </summary>
        public IAdminConfigurationManager Admin => this;

        /// <summary>
        /// Get the <see cref="IDataSourceBridgeConfigurationManager"/>
        /// </summary>
        public IDataSourceBridgeConfigurationManager DataSourceBridge => this;

        #endregion Implementation of IConfigurationManager

        #region Implimentation of IAdminConfigurationManager

        /// <summary>
        /// Set once in the constructor to the assembly's directory.
        /// </summary>
        string IAdminConfigurationManager.PipelineDirectory { get; set; }

        /// <summary>
        /// The "Addins" subfolder of PipelineDirectory, set in the constructor.
        /// </summary>
        string IAdminConfigurationManager.DataSourceProvidersDirectory { get; set; }

        /// <summary>
        /// Exposes the live dictionary values, so enumerating while instances are added or deleted
        /// fails like any modified dictionary.
        /// </summary>
        IEnumerable<IDataSourceInstance> IAdminConfigurationManager.AllDataSourceInstances => _dataSourceInstances.Values;

        void IAdminConfigurationManager.DeleteDataSourceInstance(IDataSourceInstance instanceToDelete)
        {
            // Removal is by Id, so an instance that was never registered (such as one created with
            // serialize false) is simply not found and only its folder step runs.
            if (_dataSourceInstances.ContainsKey(instanceToDelete.Id))
            {
                _dataSourceInstances.Remove(instanceToDelete.Id);
            }

            (instanceToDelete as DataSourceInstance)?.DeleteConfigurationFolder();
        }

        IDataSourceInstance IAdminConfigurationManager.CreateStaticDataSourceInstance(Guid definitionId, string name,
            string rootPath,
            string workspaceLocation, string userId, bool visible, IEnumerable<IProperty> availableProperties,
            IEnumerable<IProperty> defaultActiveProperties,
            IEnumerable<IProperty> tooltipProperties,
            IEnumerable<IProperty> detailsPanelProperties,
            IEnumerable<KeyValuePair<string, string>> settings, IEnumerable<IMapping> externalMappings,
            IEnumerable<IMapping> providerMappings, bool serialize, bool updateIfWorkspaceExists,
            bool isWorkspaceInstance)
        {
            // check for duplicates
            var createInstancesWithName = _dataSourceInstances.Values
                .Where(i => i.Name.Equals(name, StringComparison.OrdinalIgnoreCase)).ToArray();
            // Names are compared without regard to case, so "Site A" and "site a" count as the
            // same instance.
            if (createInstancesWithName.Any())
            {
                if (updateIfWorkspaceExists)
                {
                    // Only an update of a single existing instance is allowed; two or more
                    // instances with the name make the target ambiguous.
                    if (createInstancesWithName.Count() > 1)
                    {
                        throw new InvalidDataException("Multiple data sources named: " + name);
                    }

                    var instance = createInstancesWithName[0];
                    if (settings != null)
                    {
                        // Settings are merged key by key, so keys not listed keep their current
                        // values.
                        foreach (var keyValuePair in settings)
                        {
                            instance.AddOrUpdateProviderSetting(keyValuePair.Key, keyValuePair.Value);
                        }
                    }

                    // Only the settings, root item and the four property lists are replaced;
                    // visibility, user, workspace location and the mappings of the existing
                    // instance are left as they were.
                    instance.RootItem = new Item(rootPath);
                    instance.AvailableProperties = availableProperties;
                    instance.DefaultActiveProperties = defaultActiveProperties;
                    instance.TooltipProperties = tooltipProperties;
                    instance.DetailsPanelProperties = detailsPanelProperties;
                    if (serialize)
                    {
                        // Without serialize the update lives only in memory and is lost when the
                        // registry is next reloaded.
                        instance.SaveInstance();
                    }

                    return instance;
                }

                // Same name without permission to update is refused outright.
                throw new DuplicateDriveException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ConfigurationManager_DriveAlreadyExists,
                        name));
            }

            // Another instance may share the workspace location only if it comes from the same
            // definition; workspace instances skip this check entirely.
            if (!isWorkspaceInstance && _dataSourceInstances.Values.Any(i =>
                    i.WorkspaceLocation.Equals(workspaceLocation, StringComparison.OrdinalIgnoreCase)
                    && new Guid(i.DataSourceDefinitionId) != definitionId))
            {
                throw new DuplicateWorkspaceException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ConfigurationManager_CreateStaticDataSourceInstance_WorkspaceAlreadyExists,
                        rootPath));
            }

            // The folder name is the display name with characters invalid in file names removed,
            // so the on-disk folder can differ from the name.
            var calculatedName = Autodesk.Common.IO.File.RemoveInvalidFileNameCharacters(name);
            var driveFolder = Path.Combine(_configDirectoryDataSourceInstances, calculatedName);

            if (serialize)
            {
                var createdInstance = CreateSerializedInstance(definitionId, name, rootPath, workspaceLocation, userId,
                    visible, availableProperties, defaultActiveProperties, tooltipProperties,
                    detailsPanelProperties,
                    settings, externalMappings, providerMappings, driveFolder);
                // CreateSerializedInstance returns null when the written file cannot be read back,
                // which turns here into an exception instead of a null registry entry.
                createdInstance.GetNonNullOrThrow(nameof(createdInstance),
                    nameof(IAdminConfigurationManager.CreateStaticDataSourceInstance));
                // Only serialized instances are registered; the unserialized instance below is
                // returned without being added to the registry.
                _dataSourceInstances[createdInstance.Id] = createdInstance;
                return createdInstance;
            }

            // An in-memory instance with an empty secure settings array and a null file path, so
            // it has no folder of its own.
            return new DataSourceInstance(CreateAdminInstance(definitionId, name, rootPath, workspaceLocation,
                userId, visible, availableProperties, defaultActiveProperties, tooltipProperties,
                detailsPanelProperties,
                settings, externalMappings, providerMappings), new DataSourceInstanceAdminSetting[0], null);
        }

        /// <summary>
        /// Builds the XML serialization object from the interface values; each call produces a
        /// fresh random instance Id, so every creation yields a distinct Id even for identical
        /// input.
        /// </summary>
        private static DataSourceInstanceAdmin CreateAdminInstance(Guid definitionId, string name, string rootPath,
            string workspaceLocation, string userId, bool visible,
            IEnumerable<IProperty> availableProperties,
            IEnumerable<IProperty> defaultActiveProperties,
            IEnumerable<IProperty> tooltipProperties,
            IEnumerable<IProperty> detailsPanelProperties,
            IEnumerable<KeyValuePair<string, string>> settings,
            IEnumerable<IMapping> externalMappings,
            IEnumerable<IMapping> providerMappings)
        {
            var instanceid = Guid.NewGuid();
            // VisibleSpecified is set so the XML serializer always writes Visible, including when
            // it is false; Load is stored as the string "true".
            var instance = new DataSourceInstanceAdmin
            {
                Id = instanceid.ToString("D", CultureInfo.InvariantCulture),
                DataSourceDefinitionId = definitionId.ToString("D", CultureInfo.InvariantCulture),
                InstanceName = name,
                RootItem = new DataSourceInstanceAdminRootItem { Id = rootPath },
                UserId = userId,
                VisibleSpecified = true,
                Visible = visible,
                Load = "true",
                WorkspaceLocation = workspaceLocation
            };

            if (availableProperties != null)
            {
                // Data types are converted by enum member name, so each display and value type
                // must exist by the same name in the serialization enum or Enum.Parse throws.
                instance.AvailableProperties = availableProperties.Select(p => new DataSourceInstanceAdminProperty
                {
                    SystemName = p.Id,
                    FormatString = p.FormatString,
                    DisplayDataType =
                        (Serialization.PropertyDataType)Enum.Parse(typeof(Serialization.PropertyDataType), p.DisplayDataType.ToString()),
                    DisplayDataTypeSpecified = true,
                    ValueDataType = (Serialization.PropertyDataType)Enum.Parse(typeof(Serialization.PropertyDataType), p.ValueDataType.ToString()),
                    ValueDataTypeSpecified = true,
                    IsVisible = p.IsVisible,
                    IsVisibleSpecified = !(p.IsVisible),
                    DerivedPropertyIds = p.DerivedPropertyIds.ToArray()
                }).ToArray();
            }

            if (defaultActiveProperties != null)
            {
                // Default active, tooltip and details panel lists keep only each property's Id;
                // their other attributes come from AvailableProperties.
                instance.DefaultActiveProperties = defaultActiveProperties.Select(p =>
                    new DataSourceInstanceAdminProperty1
                    {
                        SystemName = p.Id
                    }).ToArray();
            }

            // A null list leaves the serialized array null rather than empty.
            instance.TooltipProperties = tooltipProperties?.Select(i =>
                    new DataSourceInstanceAdminProperty2
                    {
                        SystemName = i.Id
                    }).ToArray();

            instance.DetailsPanelProperties = detailsPanelProperties?.Select(i =>
                new DataSourceInstanceAdminProperty3
                {
                    SystemName = i.Id
                }).ToArray();

            // Both mapping lists always end up with at least the "*" catch-all, even when null is
            // passed.
            instance.ExternalMappings = ComputeExternalMappings(externalMappings);
            instance.ProviderMappings = ComputeProviderMappings(providerMappings);

            // With null settings the Settings array stays unset and the instance is written
            // without settings.
            if (settings != null)
            {
                instance.Settings = settings.Select(s => new DataSourceInstanceAdminSetting
                {
                    Key = s.Key,
                    Value = s.Value
                }).ToArray();
            }

            return instance;
        }

        /// <summary>
        /// Writes Instance.xml into driveFolder and returns the instance as read back from it, or
        /// null if reading fails.
        /// </summary>
        private static IDataSourceInstance CreateSerializedInstance(Guid definitionId, string name, string rootPath,
            string workspaceLocation, string userId, bool visible,
            IEnumerable<IProperty> availableProperties,
            IEnumerable<IProperty> defaultActiveProperties,
            IEnumerable<IProperty> tooltipProperties,
            IEnumerable<IProperty> detailsPanelProperties,
            IEnumerable<KeyValuePair<string, string>> settings,
            IEnumerable<IMapping> externalMappings,
            IEnumerable<IMapping> providerMappings, string driveFolder)
        {
            var instance = CreateAdminInstance(definitionId, name, rootPath, workspaceLocation, userId, visible,
                availableProperties,
                defaultActiveProperties, tooltipProperties, detailsPanelProperties, settings, externalMappings,
                providerMappings);

            // CreateDirectory does nothing when the folder already exists, so an existing folder
            // with the same calculated name is reused.
            Directory.CreateDirectory(driveFolder);
            var configFile = Path.Combine(driveFolder, @"Instance.xml");
            var serializer = new XmlSerializer(typeof(DataSourceInstanceAdmin));
            // File.Create overwrites any Instance.xml already in the folder.
            using (var stream = File.Create(configFile))
            {
                serializer.Serialize(stream, instance);
            }

            // Reading the file back rather than wrapping the object in memory means the result
            // also picks up a secure.xml already in the folder.
            var createdInstance = GetDataSourceInstanceFromFolder(driveFolder);
            return createdInstance;
        }

        /// <summary>
        /// Converts provider mappings and appends the "*" catch-all unless one is already present.
        /// </summary>
        private static DataSourceInstanceAdminProviderMapping[] ComputeProviderMappings(
            IEnumerable<IMapping> providerMappings)
        {
            var mappings = new List<DataSourceInstanceAdminProviderMapping>();
            if (providerMappings != null)
            {
                mappings.AddRange(providerMappings.Select(m => new DataSourceInstanceAdminProviderMapping
                {
                    RelativePath = m.RelativePath,
                    Source = m.Source
                }));
            }

            // always add the mapping of all files in the drive root directory
            if (!mappings.Any(x => string.Equals(x.Source, @"*", StringComparison.InvariantCulture)))
            {
                // On Windows the target becomes "Related data\", marking it as a folder.
                mappings.Add(new DataSourceInstanceAdminProviderMapping
                {
                    Source = @"*",
                    RelativePath = DefaultMappedFileDestination + Path.DirectorySeparatorChar
                });
            }

            return mappings.ToArray();
        }

        /// <summary>
        /// Same conversion and catch-all rule as ComputeProviderMappings, but producing external
        /// mapping objects.
        /// </summary>
        private static DataSourceInstanceAdminMapping[] ComputeExternalMappings(IEnumerable<IMapping> externalMappings)
        {
            var mappings = new List<DataSourceInstanceAdminMapping>();
            if (externalMappings != null)
            {
                // The list is replaced rather than appended to, so the catch-all check below sees
                // only the converted input.
                mappings = externalMappings.Select(m => new DataSourceInstanceAdminMapping
                {
                    RelativePath = m.RelativePath,
                    Source = m.Source
                }).ToList();
            }

            // always add the mapping of all files in the drive root directory
            if (!mappings.Any(x => string.Equals(x.Source, @"*", StringComparison.InvariantCulture)))
            {
                mappings.Add(new DataSourceInstanceAdminMapping
                {
                    Source = @"*",
                    RelativePath = DefaultMappedFileDestination + Path.DirectorySeparatorChar
                });
            }

            return mappings.ToArray();
        }

        /// <summary>
        /// The location of the drive configurations <see cref="IAdminConfigurationManager.DataSourceProvidersDirectory"/>
        /// </summary>
        private static string GetDataSourceInstancesFolder()
        {
            var driveInstanceConfigDirectory = ConfigurationSettings.DataSourceInstanceConfigDirectory;
            // Whitespace counts as missing, so a blank setting stops construction instead of
            // pointing at the working directory.
            if (string.IsNullOrWhiteSpace(driveInstanceConfigDirectory))
            {
                throw new ConfigurationErrorsException("Core.DataSourceInstanceConfigDirectory does not exist in config");
            }

            return driveInstanceConfigDirectory;
        }

        /// <summary>
        /// Initializes the system. Loading all definitions and instances found in the configuration directory.
        /// </summary>
        private void LoadConfiguration()
        {
            // Each subfolder is read independently; one that has no Instance.xml or cannot be
            // parsed is skipped without stopping the others.
            foreach (var driveDirectory in Directory.GetDirectories(_configDirectoryDataSourceInstances))
            {
                var instance = GetDataSourceInstanceFromFolder(driveDirectory);
                if (instance == null || ShouldSkipDataSourceInstance(instance))
                {
                    continue;
                }
                // Indexing rather than Add means two folders whose instances share an Id do not
                // throw; the folder enumerated later wins.
                _dataSourceInstances[instance.Id] = instance;
            }
        }

        /// <summary>
        /// Determines whether the run-time should ignore the data source instance or not
        /// This is used to remove built-in data source instances from loading
        /// Note a better way to do this might be to implement an interface that marks something as built-in,
        /// and that won't be present on an AdminConfigurationFile
        /// </summary>
        private static bool ShouldSkipDataSourceInstance(IDataSourceInstance instance)
        {
            // An instance is skipped if either its name or its definition Id matches one of three
            // fixed pairs, so renaming an instance does not stop it being skipped when its
            // definition matches.
            return InstanceMatchesNameOrDataSourceDefinitionId(instance, "Autodesk Docs",
                "22a2dd25-2610-4a8b-97bf-827ad9a2dc9b")
                || InstanceMatchesNameOrDataSourceDefinitionId(instance, "Autodesk Forma",
                "22a2dd25-2610-4a8b-97bf-827ad9a2dc9b") || 
                InstanceMatchesNameOrDataSourceDefinitionId(instance, "Fusion",
                "484201d8-148b-49b4-b733-a8882ec9c7ed");
        }

        private static bool InstanceMatchesNameOrDataSourceDefinitionId(IDataSourceInstance instance, string name,
            string dataSourceDefinitionId)
        {
            // Both comparisons ignore case.
            return instance.Name.Equals(name, StringComparison.OrdinalIgnoreCase)
                   || instance.DataSourceDefinitionId.Equals(dataSourceDefinitionId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns null when the folder has no Instance.xml, which callers treat the same as an
        /// unreadable file.
        /// </summary>
        private static IDataSourceInstance GetDataSourceInstanceFromFolder(string directory)
        {
            var instanceFile = Path.Combine(directory, @"Instance.xml");
            return File.Exists(instanceFile) ? DeserializeInstanceAdminConfigFile(instanceFile) : null;
        }

        /// <summary>
        /// Loads and deserializes the content of the provider instance's configuration files into an instance of
        /// <see cref="DataSourceInstance"/>.
        /// </summary>
        /// <returns>The deserialized and un-serialized provider instance. <b>null</b> if file doesn't exist.</returns>
        internal static IDataSourceInstance DeserializeInstanceAdminConfigFile(string filePath)
        {
            // settings stays null when there is no secure.xml, and that null is passed on to the
            // instance.
            DataSourceInstanceAdmin result;
            DataSourceInstanceAdminSetting[] settings = null;
            var serializer = new XmlSerializer(typeof(DataSourceInstanceAdmin));

            try
            {
                using (var stream = File.OpenRead(filePath))
                {
                    result = (DataSourceInstanceAdmin)serializer.Deserialize(stream);
                }

                // secure.xml is optional and sits next to Instance.xml; a failure to parse it
                // fails the whole load, not just the settings.
                var settingsFile = SettingsPathFromInstanceXml(filePath);
                if (File.Exists(settingsFile))
                {
                    var settingsSerializer = new XmlSerializer(typeof(DataSourceInstanceAdminSetting[]));
                    using (var stream = File.OpenRead(settingsFile))
                    {
                        settings = (DataSourceInstanceAdminSetting[])settingsSerializer.Deserialize(stream);
                    }
                }

                return new DataSourceInstance(result, settings, filePath);
            }
            catch (Exception ex)
            {
                // Any failure, from file access or deserialization, is reported through the tray
                // and the log and turned into a null result, so callers never see the exception.
                TrayNotifier.ShowBalloonDebug(
                    string.Format(CultureInfo.CurrentCulture, Resources.WarningUnableToLoadProvider, filePath,
                        ex.ToString()),
                    TrayNotifier.PostType.Warning);
                // This static method cannot use the instance logger, so it logs through the global
                // logger with explicit tags.
                Logging.Logger?.Log(LogType.Error, new[] { "DriveConfiguration", "EventLog" }, null , ex,
                                   "Unable to read the admin configuration file: {FileName}", filePath);
                return null;
            }
        }

        /// <summary>
        /// Given the path of a drive instance xml file, return the logical path to the drive
        /// secure.xml file, holding configuration secrets.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>The logical path to the file, or null if filePath is null or empty</returns>
        internal static string SettingsPathFromInstanceXml(string filePath)
        {
            if (String.IsNullOrEmpty(filePath))
            {
                return null;
            }

            // For example "cfg\Drive1\Instance.xml" gives "cfg\Drive1\secure.xml"; only the folder
            // of the input is used, whatever the file name is.
            return Path.Combine(Path.GetDirectoryName(filePath), @"secure.xml");
        }

        #endregion Implimentation of IAdminConfigurationManager

        #region Implementation of IDataSourceBridgeConfigurationManager

        /// <summary>
        /// Reads the whole bridge list; unlike instance loading, a missing or unreadable file is an
        /// error the caller must handle.
        /// </summary>
        public IEnumerable<DataSourceBridge> LoadDataSourceBridgeConfiguration()
        {
            var configFile = ConfigurationSettings.DataSourceBridgeConfigurationFile;
            if (!File.Exists(configFile))
            {
                // The exception message uses the current culture while the log entry uses a
                // structured template, so the two texts differ.
                var msg = String.Format(CultureInfo.CurrentCulture ,"Data Source Bridge file does not exist at {0}", configFile);

                _logger?.Log(LogType.Error, "Datasource Bridge file does not exist at {FileName}", configFile);
                throw new MissingBridgeConfigurationException(msg);
            }

            try
            {
                using (var stream = new FileStream(configFile, FileMode.Open, FileAccess.Read))
                {
                    var bridgeSerializer = new XmlSerializer(typeof(List<DataSourceBridge>));
                    // The root type must match the List<DataSourceBridge> that
                    // SaveDataSourceBridgeConfiguration writes.
                    return (List<DataSourceBridge>)bridgeSerializer.Deserialize(stream);
                }
            }
            catch (Exception e)
            {
                _logger?.Log(LogType.Fatal, e, "Unable to read {FileName}", configFile);
                // The bare throw rethrows the original exception with its stack trace after
                // logging it.
                throw;
            }
        }

        public void SaveDataSourceBridgeConfiguration(IEnumerable<DataSourceBridge> bridges)
        {
            // FileMode.Create truncates an existing file, so the whole bridge list is replaced on
            // each save.
            using (var dataBridgeFileStream = new FileStream(ConfigurationSettings.DataSourceBridgeConfigurationFile,
                FileMode.Create))
            {
                var serializer = new XmlSerializer(typeof(List<DataSourceBridge>));
                // Materializing to a List gives the serializer the exact type that
                // LoadDataSourceBridgeConfiguration reads back.
                serializer.Serialize(dataBridgeFileStream, bridges.ToList());
            }
        }

        #endregion Implementation of IDataSourceBridgeConfigurationManager
    }
}
