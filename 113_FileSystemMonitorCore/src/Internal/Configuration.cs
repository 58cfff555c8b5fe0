/*
 * Reads the file system monitor XML configuration from a file path or a stream, validates its
 * text, deserializes it with XmlSerializer and converts the result into a global config plus sets
 * of included, excluded and default-override process configs. The file constructor records the
 * full path and UTC last write time before reading, while the stream constructor passes an empty
 * location that the deserializer replaces with a fixed label and the current local time.
 * Validation reads the whole stream, so deserialization rewinds it and needs a seekable stream. A
 * non-empty include-only list takes precedence, leaving the exclude and default-override sets
 * empty. Instances come only from the static factory methods, because every constructor is
 * private.
 */
using Melvitia.Common.Utilities.FileSystemMonitor.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace FileSystemMonitor.Core.Internal
{
    /// <summary>
    /// Internally deserialized <see cref="FileSystemMonitorConfig"/> split into
    /// global, included, excluded and default override process configurations.
    /// </summary>
    internal class Configuration
    {
        /// <summary>
        /// Deserialize the configuration.  The configuration does not have to be
        /// GZip compressed but can be.
        /// </summary>
        private Configuration(string configFile)
        {
            (var fullFilePath, var fileLastWrite, var globalConfig, var includedProcesses, var excludedProcesses, var defaultOverrideProcesses) =
                LoadAndDeserializeWorkspaceMonitorConfigFile(configFile);

            // These values come back from the loader unchanged, so the write time here is UTC,
            // unlike the local DateTime.Now used by the stream and empty constructors.
            FullFilePathToConfiguration = fullFilePath;
            FullFilePathToConfigurationLastWrite = fileLastWrite;

            GlobalProcessConfig = globalConfig;

            IncludedProcessConfigs = includedProcesses;
            ExcludedProcessConfigs = excludedProcesses;

            DefaultOverrideProcessConfigs = defaultOverrideProcesses;
         }

        /// <summary>
        /// Deserialize the configuration.  The configuration does not have to be
        /// GZip compressed but can be.
        /// </summary>
        private Configuration(Stream configuration)
        {
            // Empty location makes DeserializeWorkspaceMonitorConfigFile replace both ref values,
            // so these initial values never survive.
            string fileLocation = String.Empty;
            DateTime lastUpdated = DateTime.Now;

            (var globalConfig, var includedProcesses, var excludedProcesses, var defaultOverrideProcesses) =
                DeserializeWorkspaceMonitorConfigFile(configuration, ref fileLocation, ref lastUpdated);

            FullFilePathToConfiguration = fileLocation;
            FullFilePathToConfigurationLastWrite = lastUpdated;

            GlobalProcessConfig = globalConfig;

            IncludedProcessConfigs = includedProcesses;
            ExcludedProcessConfigs = excludedProcesses;

            DefaultOverrideProcessConfigs = defaultOverrideProcesses;
        }

        /// <summary>
        /// Empty configuration
        /// </summary>
        private Configuration()
        {
            // With all three sets empty and a default global config, no process is included,
            // excluded or overridden.
            FullFilePathToConfiguration = "Empty startup configuration";
            FullFilePathToConfigurationLastWrite = DateTime.Now;

            // Global Process config 
            GlobalProcessConfig = new GlobalProcessConfig();

            IncludedProcessConfigs = new HashSet<ProcessConfig>();

            // Process configs to exclude from eventing
            ExcludedProcessConfigs = new HashSet<ProcessConfig>();

            // Process configs to additional override default configs for
            DefaultOverrideProcessConfigs = new HashSet<ProcessConfig>();
        }

        /// <summary>
        /// Get a <see cref="Configuration"/> instance deserialized from the passed
        /// path to a configuration file.
        /// </summary>
        public static Configuration GetConfiguration(string configFile)
        {
            // Any exception from file access, validation or XML parsing reaches the caller, and no
            // partial instance is returned.
            return new Configuration(configFile);
        }

        /// <summary>
        /// Get a <see cref="Configuration"/> instance deserialized from the passed
        /// Stream containing configuration.
        /// </summary>
        public static Configuration GetConfiguration(Stream configuration)
        {
            return new Configuration(configuration);
        }

        public static Configuration GetEmptyConfiguration() => new Configuration();

        /// <summary>
        /// Each constructor assigns both path properties, so these initializers are always
        /// overwritten.
        /// </summary>
        public string FullFilePathToConfiguration { get; private set; } = null;

        public DateTime FullFilePathToConfigurationLastWrite { get; private set; } = DateTime.MinValue;

        public GlobalProcessConfig GlobalProcessConfig { get; private set; }

        public HashSet<ProcessConfig> IncludedProcessConfigs { get; private set; }

        public HashSet<ProcessConfig> ExcludedProcessConfigs { get; private set; }

        public HashSet<ProcessConfig> DefaultOverrideProcessConfigs { get; private set; }

        private static (string FullFilePath, DateTime LastWrite, GlobalProcessConfig GlobalConfig, HashSet<ProcessConfig> IncludedProcesses, HashSet<ProcessConfig> ExcludedProcesses, HashSet<ProcessConfig> DefaultOverrideProcesses)
            LoadAndDeserializeWorkspaceMonitorConfigFile(string filePath)
        {
            // A relative path resolves against the current directory; because the result is
            // non-empty, the deserializer keeps it and this write time instead of substituting its
            // placeholder.
            string fullFilePath = Path.GetFullPath(filePath);
            DateTime lastWrite = File.GetLastWriteTimeUtc(fullFilePath);

            // A FileStream from File.OpenRead is seekable, which the rewind after validation
            // depends on; the using block closes it once deserialization is done.
            using (FileStream reader = File.OpenRead(filePath))
            {
                (var globalConfig, var includedProcesses, var excludedProcesses, var defaultOverrideProcesses) =
                    DeserializeWorkspaceMonitorConfigFile(reader, ref fullFilePath, ref lastWrite);

                return (fullFilePath, lastWrite, globalConfig, includedProcesses, excludedProcesses, defaultOverrideProcesses);
            }
        }

        /// <summary>
        /// Internally deserialize the passed configuration stream.
        /// Stream can be compressed with GZip or not.
        /// </summary>
        private static (GlobalProcessConfig GlobalConfig, HashSet<ProcessConfig> IncludedProcesses, HashSet<ProcessConfig> ExcludedProcesses, HashSet<ProcessConfig> DefaultOverrideProcesses)
            DeserializeWorkspaceMonitorConfigFile(
                Stream configuration, 
                ref string fullFilePathToConfiguration,
                ref DateTime fullFilePathToConfigurationLastWrite)
        {
            // Reached only for stream input or an empty path, giving error messages and the
            // configuration label a readable name.
            if (String.IsNullOrEmpty(fullFilePathToConfiguration))
            {
                fullFilePathToConfiguration = "Cloud configuration file";
                fullFilePathToConfigurationLastWrite = DateTime.Now;
            }

            // The whole text goes to the validator first; if it rejects it, an
            // InvalidDataException naming the location is thrown before any object is built.
            var reader = new StreamReader(configuration);
            var validate = new Melvitia.Common.Utilities.FileSystemMonitor.Configuration.FileSystemMonitorConfigValidator();
            var valid = validate.IsValidFileContent(reader.ReadToEnd());
            if (!valid)
                throw new InvalidDataException("Invalid File System Monitor configuration: " + fullFilePathToConfiguration);

            // Validation reading the entire stream.  Need to reset back to 0 so we
            // can do the deserialization of the objects.
            configuration.Seek(0, SeekOrigin.Begin);

            // DTD processing is prohibited and no resolver is set, so a document containing a DTD
            // throws an XmlException instead of being processed.
            XmlSerializer serializer = new XmlSerializer(typeof(FileSystemMonitorConfig));
            FileSystemMonitorConfig? fileSystemMonitorConfig;
            using (XmlReader xmlReader = XmlReader.Create(configuration, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                // XmlSerializer wraps parse failures in InvalidOperationException, which
                // propagates to the caller.
                fileSystemMonitorConfig = (FileSystemMonitorConfig)serializer.Deserialize(xmlReader);
            }

            // Process configs to prepare
            HashSet<ProcessConfig> includedProcesses = new();

            // Process configs to exclude from eventing.
            HashSet<ProcessConfig> excludedProcesses = new();

            // Process configs to override default configs for.
            HashSet<ProcessConfig> defaultOverrideProcesses = new();

            // Example: with two IncludeOnly entries and three Exclude entries, only the two are
            // converted and the exclude and default-override sets stay empty.
            if (fileSystemMonitorConfig.Processes.IncludeOnly.ProcessConfigs.Any())
            {
                foreach (var cfgProcess in fileSystemMonitorConfig.Processes.IncludeOnly.ProcessConfigs)
                {
                    includedProcesses.Add(_ConvertProcessConfig(cfgProcess));
                }
            }
            else
            {
                // Default-override and exclude lists are filled independently of each other when
                // include-only is empty; either may be empty.
                if (fileSystemMonitorConfig.Processes.DefaultOverride.ProcessConfigs.Any())
                {
                    foreach (var cfgProcess in fileSystemMonitorConfig.Processes.DefaultOverride.ProcessConfigs)
                    {
                        defaultOverrideProcesses.Add(_ConvertProcessConfig(cfgProcess));
                    }
                }

                if (fileSystemMonitorConfig.Processes.Exclude.ProcessConfigs.Any())
                {
                    foreach (var cfgProcess in fileSystemMonitorConfig.Processes.Exclude.ProcessConfigs)
                    {
                        excludedProcesses.Add(_ConvertProcessConfig(cfgProcess));
                    }
                }
            }

            // Global process configs     
            GlobalProcessConfig globalProcess = _ConvertGlobalProcessConfig(fileSystemMonitorConfig.Processes.Global);

            // The global config is converted on both branches, so it is present whether or not
            // include-only entries exist.
            return (globalProcess, includedProcesses, excludedProcesses, defaultOverrideProcesses);

        }

        private static GlobalProcessConfig _ConvertGlobalProcessConfig(FileSystemMonitorConfigProcessesGlobal globalProcCfg)
        {
            // Stays null when the config has no AutoSync element; otherwise the minute interval is
            // passed through unchanged.
            AutoSync? autoSync = null;
            if (globalProcCfg.AutoSync is not null)
                autoSync = new AutoSync(globalProcCfg.AutoSync.Interval_Mins);

            return new GlobalProcessConfig(autoSync, _ConvertFiltersConfig(globalProcCfg.Filters));
        }

        private static ProcessConfig _ConvertProcessConfig(ProcessConfigsTypeProcessConfig procCfg)
        {
            AutoSync? autoSync = null;
            if (procCfg.AutoSync is not null)
                autoSync = new AutoSync(procCfg.AutoSync.Interval_Mins);

            // Null when no SyncOnOpen element exists; when present, both access filter strings are
            // parsed and an unparsable name throws, failing the whole load.
            ProcessConfig.SyncOnOpen? syncOnOpen = null;
            if (procCfg.SyncOnOpen is not null)
            {
                syncOnOpen = new ProcessConfig.SyncOnOpen(
                    procCfg.SyncOnOpen.Enabled,
                    procCfg.SyncOnOpen.OppositeEnabledExtensions,
                    procCfg.SyncOnOpen.PreparedFilesOnly,
                    procCfg.SyncOnOpen.AllowDownloadOfAlreadyOpenedFile,
                    procCfg.SyncOnOpen.FileExtensionRequired,
                    ParseRequiredDesiredAccess(procCfg.SyncOnOpen.DesiredAccessFilter),
                    ParseRequiredShareAccess(procCfg.SyncOnOpen.ShareAccessFilter));
            }

            // The version is a freshly constructed ProcessVersion, not a value read from the
            // configuration.
            return new ProcessConfig(
                procCfg.Name,
                procCfg.EnableEvents,
                procCfg.KeepsFilesOpen,
                autoSync,
                syncOnOpen,
                _ConvertFiltersConfig(procCfg.Filters),
                new ProcessConfig.ProcessVersion(),
                procCfg.SuppressLockNotifications,
                procCfg.SilentSync);
        }

        /// <summary>
        /// Splits a semicolon list of DesiredAccess names, for example "A;B" gives a two-element
        /// array; null or empty input returns null rather than an empty array, and a trailing
        /// semicolon leaves an empty name that fails parsing and throws.
        /// </summary>
        private static EaseFilter.WinData.DesiredAccess[] ParseRequiredDesiredAccess(string requriedDesiredAccess)
        {
            if (string.IsNullOrEmpty(requriedDesiredAccess)) return null;

            List<EaseFilter.WinData.DesiredAccess> filters = new();
            string[] nameList = requriedDesiredAccess.Split(';');
            foreach (string name in nameList)
            {
                // The NONE initializer is overwritten by TryParse whether or not parsing succeeds.
                EaseFilter.WinData.DesiredAccess filter = EaseFilter.WinData.DesiredAccess.NONE;
                if (!Enum.TryParse(name, out filter))
                {
                    throw new ArgumentOutOfRangeException(nameof(requriedDesiredAccess), "Failed to parse DesiredAccess attrubute");
                }
                filters.Add(filter);
            }

            return filters.ToArray();
        }
        
        /// <summary>
        /// Same rules as ParseRequiredDesiredAccess, applied to ShareAccess names: null for empty
        /// input, exception for any unparsable entry.
        /// </summary>
        private static EaseFilter.WinData.ShareAccess[] ParseRequiredShareAccess(string requiredShareAccess)
        {
            if (String.IsNullOrEmpty(requiredShareAccess)) return null;

            List<EaseFilter.WinData.ShareAccess> filters = new();
            string[] nameList = requiredShareAccess.Split(';');
            foreach (string name in nameList)
            {
                EaseFilter.WinData.ShareAccess filter = EaseFilter.WinData.ShareAccess.NONE;
                if (!Enum.TryParse(name, out filter))
                {
                    throw new ArgumentOutOfRangeException(nameof(requiredShareAccess), "Failed to parse ShareAccess attrubute");
                }
                filters.Add(filter);
            }

            return filters.ToArray();
        }

        /// <summary>
        /// Convert a <see cref="FiltersType"/> into a
        /// <see cref="Filters"/>
        /// </summary>
        private static Filters? _ConvertFiltersConfig(FiltersType filters)
        {
            // Null when the config has no Filters element, so consumers get null rather than an
            // empty Filters object.
            Filters? result = null;

            // Are there filters to convert?        
            if (filters is not null)
            {
                // Each filter list and the non-existent-extension setting are passed through as
                // deserialized, without copying or checking.
                result = new Filters(
                    filters.FileExtensions,
                    filters.FileNames,
                    filters.FileNameContains,
                    filters.PathContains,
                    filters.ParentProcesses,
                    filters.AllowReadOfNonExistentFileExtensions);
            }

            return result;
        }
    }
}
