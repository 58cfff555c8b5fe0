/*
 * Wraps a deserialized data source instance record so callers can read and edit it through
 * IDataSourceInstance, converting between the serialization classes and the Item, Mapping and
 * Property types. Plain provider settings live in a case-insensitive concurrent dictionary; each
 * AddOrUpdateProviderSetting call copies them back into the record and writes the record to the
 * instance XML file. Secure settings live in a second dictionary, which is written as a bare
 * setting array to a separate file. Both save paths and folder deletion return at once when no
 * file path was given.
 */
using Melvitia.Server.Core.Configuration.Serialization;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Tags = Melvitia.Common.Utilities.Tags;

namespace Melvitia.Server.Core.Configuration
{
    internal class DataSourceInstance : IDataSourceInstance
    {
        /// <summary>
        /// Backing serialization record. Most properties read and write straight through to it, so
        /// their changes reach disk only when SaveInstance serializes it.
        /// </summary>
        private readonly DataSourceInstanceAdmin _instance;
        /// <summary>
        /// Kept apart from _instance.RootItem; the RootItem setter copies the Id back into the
        /// record.
        /// </summary>
        private Item _rootItem;
        private readonly string _filePath;
        /// <summary>
        /// Derived from _filePath in the constructor. It stays null when no instance path was
        /// given, which makes SaveSecureSettings a no-op.
        /// </summary>
        private readonly string _secureSettingsFilePath;
        /// <summary>
        /// Separate locks keep each file's own writes serialized while still letting the instance
        /// file and the secure settings file be written at the same time.
        /// </summary>
        private readonly object saveLock = new object();
        private readonly object secureSaveLock = new object();

        /// <summary>
        /// Creates an unbound instance. With no file path, saves and folder deletion return at
        /// once, RootItem stays null until it is set, and the two mapping properties stay null.
        /// </summary>
        public DataSourceInstance()
        {
            _instance = new DataSourceInstanceAdmin();
            _rootItem = null;
            this.ProviderSettings = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            this.SecureProviderSettings = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copies the mappings and settings out of the record; secureSettings holds the contents of
        /// the separate secure file and may be null. Keys are matched ignoring case, so two entries
        /// such as "Key" and "key" make ToDictionary throw ArgumentException.
        /// </summary>
        public DataSourceInstance(DataSourceInstanceAdmin instance, DataSourceInstanceAdminSetting[] secureSettings, string filePath)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            _instance = instance;
            // Only the Id is taken. _instance.RootItem must be non-null here, or reading its Id
            // throws NullReferenceException.
            _rootItem = new Item(_instance.RootItem.Id);
            _filePath = filePath;
            if (!string.IsNullOrEmpty(filePath))
            {
                this._secureSettingsFilePath = ConfigurationManager.SettingsPathFromInstanceXml(filePath);
            }

            if (instance.ExternalMappings != null)
            {
                // Select is deferred, so each enumeration builds new Mapping objects from the
                // array captured here. Edits to those copies are not written back to the record.
                this.ExternalMappings = instance.ExternalMappings.Select(configMapping =>
                    new
                    {
                        configMapping,
                        mapping = new Mapping { Source = configMapping.Source, RelativePath = configMapping.RelativePath }
                    }).Select(a => a.mapping);
            }
            else
            {
                this.ExternalMappings = Enumerable.Empty<IMapping>();
            }

            if (instance.ProviderMappings != null)
            {
                this.ProviderMappings = instance.ProviderMappings.Select(configMapping =>
                    new
                    {
                        configMapping,
                        mapping = new Mapping { Source = configMapping.Source, RelativePath = configMapping.RelativePath }
                    }).Select(a => a.mapping);
            }
            else
            {
                this.ProviderMappings = Enumerable.Empty<IMapping>();
            }

            if (instance.Settings != null)
            {
                // The inner ToDictionary rejects keys that differ only in case; the outer
                // ConcurrentDictionary then copies the result with the same comparer.
                this.ProviderSettings = new ConcurrentDictionary<string, string>(instance.Settings.ToDictionary(item => item.Key, item => item.Value, StringComparer.OrdinalIgnoreCase), StringComparer.OrdinalIgnoreCase);
            }
            else
            {
                this.ProviderSettings = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            }

            if (secureSettings != null)
            {
                this.SecureProviderSettings = new ConcurrentDictionary<string, string>(secureSettings.ToDictionary(item => item.Key, item => item.Value, StringComparer.OrdinalIgnoreCase), StringComparer.OrdinalIgnoreCase);
            }
            else
            {
                this.SecureProviderSettings = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            }
        }

        public string Id { get { return _instance.Id; } }
        public string DataSourceDefinitionId { get { return _instance.DataSourceDefinitionId; } }
        public string Name { get { return _instance.InstanceName; } set { _instance.InstanceName = value; } }
        public bool IsFixedDrive { get { return _instance.IsFixedDrive; } set {_instance.IsFixedDrive = value; } }
        public string UserId { get { return _instance.UserId; } set { _instance.UserId = value; } }
        /// <summary>
        /// The record stores Load as text. Convert.ToBoolean accepts "True" or "False" in any case,
        /// returns false for null and throws FormatException for any other text.
        /// </summary>
        public bool Load { get { return ConvertStringToBoolean(_instance.Load); } set { _instance.Load = ConvertBooleanToString(value); } }
        /// <summary>
        /// Setting VisibleSpecified makes XmlSerializer write Visible; without it the value would
        /// be left out of the XML.
        /// </summary>
        public bool Visible { get { return _instance.Visible; } set { _instance.Visible = value; _instance.VisibleSpecified = true; } }
        public IItem RootItem
        {
            get { return _rootItem; }
            // Stores a copy built from the Id only and pushes that Id into the record so the next
            // SaveInstance persists it. When the record has no root item, the new Id stays in
            // memory only.
            set
            {
                _rootItem = new Item(value);
                if (_instance?.RootItem != null)
                {
                    _instance.RootItem.Id = _rootItem.Id;
                }
            }
        }

        public string WorkspaceLocation { get { return _instance.WorkspaceLocation; } }

        public IEnumerable<IProperty> AvailableProperties
        {
            get
            {
                // Each read projects new Property objects lazily, so editing a returned Property
                // does not change the record; assign the sequence again to persist edits.
                if (_instance.AvailableProperties == null) { return Enumerable.Empty<IProperty>(); }

                var properties = _instance.AvailableProperties.Select(p => new Property(p));
                return properties;
            }
            // Assigning null clears the array, and the getter then yields an empty sequence.
            set { _instance.AvailableProperties = value?.Select(p => ConvertIPropertyToDataSourceInstanceAdminProperty(p)).ToArray(); }
        }
        public IEnumerable<IProperty> DefaultActiveProperties
        {
            get
            {
                if (_instance.DefaultActiveProperties == null) { return Enumerable.Empty<IProperty>(); }

                // These lists keep only SystemName. Every returned Property therefore has the
                // parameterless constructor's defaults and data types left at their default
                // values, whatever was assigned.
                var properties = _instance.DefaultActiveProperties.Select(p => new Property { Id = p.SystemName });
                return properties;
            }
            // Only the Id of each assigned property is stored.
            set { _instance.DefaultActiveProperties = value?.Select(p => ConvertIPropertyToDataSourceInstanceAdminProperty1(p)).ToArray(); }
        }

        public IEnumerable<IProperty> TooltipProperties
        {
            get
            {
                if (_instance.TooltipProperties == null) { return Enumerable.Empty<IProperty>(); }

                var properties = _instance.TooltipProperties.Select(p => new Property { Id = p.SystemName });
                return properties;
            }
            set { _instance.TooltipProperties = value?.Select(p => ConvertIPropertyToDataSourceInstanceAdminProperty2(p)).ToArray(); }
        }
        public IEnumerable<IProperty> DetailsPanelProperties
        {
            get
            {
                if (_instance.DetailsPanelProperties == null) { return Enumerable.Empty<IProperty>(); }

                var properties = _instance.DetailsPanelProperties.Select(p => new Property { Id = p.SystemName });
                return properties;
            }
            set
            {
                _instance.DetailsPanelProperties = value?.Select(p => ConvertIPropertyToDataSourceInstanceAdminProperty3(p)).ToArray();
            }
        }

        /// <summary>
        /// The constructor initialises these from the record, but nothing copies them back, so
        /// assigning them does not change what SaveInstance writes.
        /// </summary>
        public IEnumerable<IMapping> ExternalMappings { get; set; }
       
        public IEnumerable<IMapping> ProviderMappings { get; set; }
        
        private ConcurrentDictionary<string, string> ProviderSettings { get; set; }
        
        private ConcurrentDictionary<string, string> SecureProviderSettings { get; set; }
       
        /// <summary>
        /// Two instances are equal when their Ids match ignoring case. GetHashCode uses the same
        /// comparer, so equal instances hash alike, as dictionaries and sets require.
        /// </summary>
        public override bool Equals(object obj)
        {
            var inst = obj as DataSourceInstance;
            if (inst == null)
            {
                return false;
            }
            return string.Equals(this.Id, inst.Id, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return this.Id == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.Id);
        }

        public static bool ConvertStringToBoolean(string strBool)
        {
            return Convert.ToBoolean(strBool, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Produces "True" or "False" in the invariant culture, which is the form
        /// ConvertStringToBoolean reads back.
        /// </summary>
        public static string ConvertBooleanToString(bool boolStr)
        {
            return Convert.ToString(boolStr, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The three numbered converters differ only in their target type; each keeps just the Id,
        /// stored as SystemName.
        /// </summary>
        private static DataSourceInstanceAdminProperty1 ConvertIPropertyToDataSourceInstanceAdminProperty1(IProperty property)
        {
            return new DataSourceInstanceAdminProperty1 { SystemName = property.Id };
        }

        private static DataSourceInstanceAdminProperty2 ConvertIPropertyToDataSourceInstanceAdminProperty2(IProperty property)
        {
            return new DataSourceInstanceAdminProperty2 { SystemName = property.Id };
        }

        private static DataSourceInstanceAdminProperty3 ConvertIPropertyToDataSourceInstanceAdminProperty3(IProperty property)
        {
            return new DataSourceInstanceAdminProperty3 { SystemName = property.Id };
        }

        /// <summary>
        /// ValueDataType and DisplayDataType are written only when they are not None, and IsVisible
        /// only when it is false, because the Property constructor treats a missing IsVisible as
        /// true. A property whose ValueDataType is None therefore produces an entry that the
        /// Property constructor rejects with ArgumentOutOfRangeException when AvailableProperties
        /// is read.
        /// </summary>
        private static DataSourceInstanceAdminProperty ConvertIPropertyToDataSourceInstanceAdminProperty(IProperty property)
        {
            var configProperty =
                new DataSourceInstanceAdminProperty
                {
                    SystemName = property.Id,
                    ValueDataTypeSpecified = property.ValueDataType != PropertyDataType.None,
                    DisplayDataTypeSpecified = property.DisplayDataType != PropertyDataType.None,
                    FormatString = property.FormatString,
                    IsVisible = property.IsVisible,
                    IsVisibleSpecified = property.IsVisible == false,
                    DerivedPropertyIds = property.DerivedPropertyIds?.ToArray()
                };

            if (configProperty.ValueDataTypeSpecified)
            {
                configProperty.ValueDataType = ConvertPropertyDataTypeToSerializationDataType(property.ValueDataType);
            }

            if (configProperty.DisplayDataTypeSpecified)
            {
                configProperty.DisplayDataType = ConvertPropertyDataTypeToSerializationDataType(property.DisplayDataType);
            }

            return configProperty;
        }

        /// <summary>
        /// Maps between the two enums by member name, so every PropertyDataType name passed here
        /// must also exist in the serialization enum, or Enum.Parse throws ArgumentException.
        /// </summary>
        private static Serialization.PropertyDataType ConvertPropertyDataTypeToSerializationDataType(PropertyDataType dataType)
        {
            return (Serialization.PropertyDataType)Enum.Parse(typeof(Serialization.PropertyDataType), dataType.ToString());
        }

        /// <summary>
        /// Each call rewrites the whole instance file. A null key makes the dictionary indexer
        /// throw ArgumentNullException before any save.
        /// </summary>
        public void AddOrUpdateProviderSetting(string key, string value)
        {
            ProviderSettings[key] = value;

            SaveInstance();
        }

        /// <summary>
        /// Lookup ignores case, and a missing key gives null rather than an exception.
        /// </summary>
        public string GetProviderSetting(string key)
        {
            if (!ProviderSettings.ContainsKey(key))
            {
                return null;
            }

            return ProviderSettings[key];
        }

        /// <summary>
        /// The value is stored and saved exactly as passed; no encryption happens here. It is saved
        /// only to the secure file, never to the instance XML.
        /// </summary>
        public void AddOrUpdateProviderSecureSetting(string key, string encryptedValue)
        {
            SecureProviderSettings[key] = encryptedValue;

            SaveSecureSettings();
        }

        public string GetProviderSecureSetting(string key)
        {
            if (!SecureProviderSettings.ContainsKey(key))
            {
                return null;
            }

            return SecureProviderSettings[key];
        }

        /// <summary>
        /// Writes the instance record to _filePath with the current plain settings folded into it.
        /// </summary>
        public void SaveInstance()
        {
            if (_filePath == null)
            {
                return;
            }

            lock (saveLock)
            {
                // Takes a snapshot of the dictionary. Assigning Settings here is the only path by
                // which dictionary changes reach the record.
                var instanceSettings = ProviderSettings.ToList().Select(setting => new DataSourceInstanceAdminSetting { Key = setting.Key, Value = setting.Value }).ToArray();
                _instance.Settings = instanceSettings;

                var serializer = new XmlSerializer(typeof(DataSourceInstanceAdmin));

                // The listed failures are logged and swallowed, so callers are not told a save
                // failed, while other exception types propagate. PathTooLongException and
                // DirectoryNotFoundException derive from IOException, so their catches must come
                // before it.
                try
                {
                    // File.Create replaces any existing content of the file.
                    using (var fs = File.Create(_filePath))
                    {
                        serializer.Serialize(fs, _instance);
                    }
                }
                catch (InvalidOperationException ex)
                {
                    LogSaveError(ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    LogSaveError(ex);
                }
                catch (PathTooLongException ex)
                {
                    LogSaveError(ex);
                }
                catch (DirectoryNotFoundException ex)
                {
                    LogSaveError(ex);
                }
                catch (IOException ex)
                {
                    LogSaveError(ex);
                }
                catch (NotSupportedException ex)
                {
                    LogSaveError(ex);
                }
            }
        }

        /// <summary>
        /// Shows a warning balloon and posts an error that carries the exception. Both name
        /// _filePath, including when the secure settings save is the one that failed.
        /// </summary>
        private void LogSaveError(Exception ex)
        {
            TrayNotifier.ShowBalloonDebug(string.Format(CultureInfo.CurrentCulture, "Unable to save instance. {0}", _filePath),
                                         TrayNotifier.PostType.Warning);

            var tags = Tags.Configuration;

            MessageProcessor.PostError(tags, null, ex, "Unable to save Datasource Instance: {FilePath}", new object[] { _filePath });
        }

        public void SaveSecureSettings()
        {
            if (_secureSettingsFilePath == null)
            {
                return;
            }

            lock (secureSaveLock)
            {
                // Secure settings are written as a bare array to their own file, so the instance
                // XML never holds them.
                var secureSettings = SecureProviderSettings.Select(setting => new DataSourceInstanceAdminSetting { Key = setting.Key, Value = setting.Value }).ToArray();

                var serializer = new XmlSerializer(typeof(DataSourceInstanceAdminSetting[]));

                try
                {
                    using (var fs = File.Create(_secureSettingsFilePath))
                    {
                        serializer.Serialize(fs, secureSettings.ToArray());
                    }
                }
                catch (InvalidOperationException ex)
                {
                    LogSaveError(ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    LogSaveError(ex);
                }
                catch (PathTooLongException ex)
                {
                    LogSaveError(ex);
                }
                catch (DirectoryNotFoundException ex)
                {
                    LogSaveError(ex);
                }
                catch (IOException ex)
                {
                    LogSaveError(ex);
                }
                catch (NotSupportedException ex)
                {
                    LogSaveError(ex);
                }
            }
        }

        public void DeleteConfigurationFolder()
        {
            if (_filePath == null)
            {
                return;
            }

            // Directory.GetParent yields the folder that contains the instance file, and that
            // whole folder, read-only files included, is deleted rather than just the file.
            var fullPath = Directory.GetParent(_filePath).FullName;
            Autodesk.Common.IO.Directory.DeleteDirectoryWithReadOnlyFiles(fullPath, true, false, Logging.Logger);
        }
    }
}
