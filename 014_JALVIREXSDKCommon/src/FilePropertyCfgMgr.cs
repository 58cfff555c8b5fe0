/*
 * Loads an XML file-property configuration once, during construction, and keeps the results as
 * read-only state. That state is a custom-property config, a case-insensitive settings map, an
 * unknown-property-set config and a map of known property sets keyed by set id.
 * GetFilePropertyDefinition resolves a property against this state. It prefers a matching
 * per-property definition in a known set, then that set's default attributes, then the unknown-set
 * defaults when the set id is not known. Every lookup returns a factory-built property, plus a
 * FilePropertyDefinitionException when an error message was set. Any enum-conversion warning
 * raised while parsing fails the whole load.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml;
using System.Xml.Serialization;
using JALVIREX.Common.Utils;

namespace JALVIREX.SDK.Common
{
    /// <summary>
    /// Sets up the configuration of the file properties, it will read in the file configuration xml
    /// and set up the objects with the configuration.
    /// </summary>
    public sealed class FilePropertyCfgMgr : IFilePropertyCfgMgr
    {
        /// <summary>
        /// Used only while loading, to log the exception or the joined warnings before the load
        /// fails.
        /// </summary>
        private readonly ILogging _logging;
        /// <summary>
        /// Builds every configuration object created during loading: default attributes, property
        /// definitions and set configurations.
        /// </summary>
        private readonly IProviderTypesFactory _providerTypesFactory;
        /// <summary>
        /// Builds the property and the result object returned by each lookup.
        /// </summary>
        private readonly IFileOperationProviderTypesFactory _fileOperationProviderTypesFactory;

        /// <summary>
        /// Optional extra source of display names. When it is null or lacks a key,
        /// GetLocalizedString falls back to the SDK's own Resource strings.
        /// </summary>
        private ResourceManager CustomDisplayNameManager { get; }

        /// <summary>
        /// Same as the public constructor, but with no custom display-name resources.
        /// </summary>
        internal FilePropertyCfgMgr(ILogging logging, IFileOperationProviderTypesFactory fileOperationProviderTypesFactory,
            IProviderTypesFactory providerTypesFactory, string configFile) : this(logging, fileOperationProviderTypesFactory, providerTypesFactory, configFile, null) { }

        /// <summary>
        /// All three dependencies are required. The file is read synchronously, so a missing,
        /// malformed or warning-producing file makes construction throw.
        /// </summary>
        public FilePropertyCfgMgr(ILogging logging, IFileOperationProviderTypesFactory fileOperationProviderTypesFactory,
            IProviderTypesFactory providerTypesFactory, string configFile, ResourceManager customDisplayNameManager)
        {
            _logging = logging ?? throw new ArgumentNullException(nameof(logging));
            _fileOperationProviderTypesFactory = fileOperationProviderTypesFactory ?? throw new ArgumentNullException(nameof(fileOperationProviderTypesFactory));
            _providerTypesFactory = providerTypesFactory ?? throw new ArgumentNullException(nameof(providerTypesFactory));
            // Must be assigned before LoadCfg runs, because display names are localized through it
            // while property definitions are built.
            CustomDisplayNameManager = customDisplayNameManager;

            (CustomProperty, Settings, UnknownPropertySetConfiguration, var knownPropertySetConfigurations) = LoadCfg(configFile);

            // The concrete dictionary from LoadCfg is exposed only through the read-only
            // interface.
            KnownPropertySetConfigurations = knownPropertySetConfigurations;
        }

        /// <summary>
        /// Gets the configuration for custom property
        /// </summary>
        public ICustomPropertyCfg CustomProperty { get; }
        /// <summary>
        /// Keys use the default case-sensitive comparison, because LoadCfg builds the dictionary
        /// without a comparer.
        /// </summary>
        public IReadOnlyDictionary<string, IKnownPropertySetConfiguration> KnownPropertySetConfigurations { get; }
        public IUnknownPropertySetConfiguration UnknownPropertySetConfiguration { get; }
        /// <summary>
        /// Keys are compared ignoring case. When a key repeats in the file, the first value is
        /// kept.
        /// </summary>
        public Dictionary<string, string> Settings { get; }
        ICustomPropertyCfg IFilePropertyCfgMgr.CustomProperty => CustomProperty;

        /// <summary>
        /// Gets the file property definition
        /// </summary>
        public IFilePropertyDefinitionResult GetFilePropertyDefinition(string propId, string propSetId,
            DataTypeEnum dataType, string providerId = "")
        {
            // Fallback values used when no definition overrides them. Both the name and the
            // display name start out as propId itself.
            var name = propId;
            var displayName = propId;
            var displaySuffix = string.Empty;
            var readWrite = ReadWriteEnum.ReadAndWrite;
            var canCreateNew = false;
            var canRemove = false;
            var classification = ClassificationEnum.Custom;
            var globalKey = string.Empty;
            var errorMessage = string.Empty;
            // Separate from the error check below. It is cleared only for properties accepted from
            // an unknown set, so such a property is created flagged invalid while the result still
            // reports success without an exception.
            var isValid = true;
            // The checks run in order, and the first one that fails sets errorMessage and ends the
            // chain. A blank propSetId is reported even when propId is also blank.
            if (String.IsNullOrWhiteSpace(propSetId))
            {
                errorMessage = string.Format(Resource.InvalidId, "PropSetId");
            }
            else if (string.IsNullOrWhiteSpace(propId))
            {
                errorMessage = string.Format(Resource.InvalidId, "PropId");
            }
            else if (KnownPropertySetConfigurations.TryGetValue(propSetId, out var knownPropertyConfig) is false)
            {
                // The set id is not a known set, so the outcome depends entirely on the
                // unknown-set configuration.
                if (UnknownPropertySetConfiguration.IsSupported)
                {
                    // A null list of supported data types means every data type is accepted.
                    if (null != UnknownPropertySetConfiguration.SupportedDataTypes && UnknownPropertySetConfiguration.SupportedDataTypes.Contains(dataType) is false)
                    {
                        errorMessage = Resource.DataTypeNotSupported;
                    }
                    else if (null == UnknownPropertySetConfiguration.DefaultAttributes || UnknownPropertySetConfiguration.DefaultAttributes.ReadWrite == ReadWriteEnum.None)
                    {
                        errorMessage = Resource.RestrictedAccessProperty;
                        readWrite = ReadWriteEnum.None;
                    }
                    else
                    {
                        isValid = false;
                        displaySuffix = UnknownPropertySetConfiguration.DefaultAttributes.DisplayNameSuffix;
                        // A ReadWrite value absent from the defaults becomes ReadAndWrite, and an
                        // absent CanCreateNew becomes false.
                        readWrite = UnknownPropertySetConfiguration.DefaultAttributes.ReadWrite ?? ReadWriteEnum.ReadAndWrite;
                        canCreateNew = UnknownPropertySetConfiguration.DefaultAttributes.CanCreateNew ?? false;
                        classification = UnknownPropertySetConfiguration.DefaultAttributes.Classification ?? ClassificationEnum.Custom;
                    }
                }
                else
                {
                    errorMessage = Resource.PropertyDefinitionCannotBeFound;
                }
            }
            else if (null != knownPropertyConfig.SupportedDataTypes && knownPropertyConfig.SupportedDataTypes.Contains(dataType) is false)
            {
                errorMessage = Resource.DataTypeNotSupported;
            }
            else
            {
                IEnumerable<IFilePropDef>? filePropDefs = null;
                if (null != knownPropertyConfig.FilePropDefs)
                {
                    // A definition must match both the id, by case-sensitive Equals, and the data
                    // type. Null entries, which come from definitions rejected at load time, are
                    // skipped.
                    filePropDefs = knownPropertyConfig.FilePropDefs
                        .Where(v => v != null && v.Id.Equals(propId))
                        .Where(v => v.DataType == dataType);
                }
                // No definition matches, so the set's defaults apply. canRemove stays false
                // because default attributes carry no remove flag.
                if (null == filePropDefs || filePropDefs.Any() is false)
                {
                    if (null == knownPropertyConfig.DefaultAttributes || knownPropertyConfig.DefaultAttributes.ReadWrite == ReadWriteEnum.None)
                    {
                        errorMessage = Resource.RestrictedAccessProperty;
                        readWrite = ReadWriteEnum.None;
                    }
                    else
                    {
                        displaySuffix = knownPropertyConfig.DefaultAttributes.DisplayNameSuffix;
                        readWrite = knownPropertyConfig.DefaultAttributes.ReadWrite ?? ReadWriteEnum.ReadAndWrite;
                        canCreateNew = knownPropertyConfig.DefaultAttributes.CanCreateNew ?? false;
                        classification = knownPropertyConfig.DefaultAttributes.Classification ?? ClassificationEnum.Custom;
                    }
                }
                else
                {
                    // If several definitions match, only the first one in file order is used.
                    var propDef = filePropDefs.First();

                    if (propDef.ReadWrite == ReadWriteEnum.None)
                    {
                        errorMessage = Resource.RestrictedAccessProperty;
                        readWrite = ReadWriteEnum.None;
                    }
                    else
                    {
                        readWrite = propDef.ReadWrite;
                        classification = propDef.Classification;
                        canCreateNew = propDef.CanCreateNew;
                        canRemove = propDef.CanRemove;
                        displaySuffix = propDef.DisplayNameSuffix;

                        // A non-blank display name replaces both name and displayName. Otherwise
                        // both stay equal to propId.
                        if (string.IsNullOrWhiteSpace(propDef.DisplayName) is false)
                        {
                            name = propDef.DisplayName;
                            displayName = propDef.DisplayName;
                        }

                        globalKey = propDef.GlobalKey;
                    }
                }
            }


            // Success means an empty errorMessage, regardless of isValid.
            var isPropertyValid = string.IsNullOrWhiteSpace(errorMessage);
            var exception = isPropertyValid ? null : new FilePropertyDefinitionException(errorMessage);

            // The suffix is appended to the display name. For example, display name "Doc Title"
            // with suffix " (x)" gives "Doc Title (x)". The final validity flag is false on any
            // error and for accepted unknown-set properties.
            var property = _fileOperationProviderTypesFactory.CreateFileProperty(propId, propSetId, dataType,
                null, name, displayName + displaySuffix, readWrite, canRemove, canCreateNew, classification,
                globalKey, null, providerId, isPropertyValid && isValid);

            return _fileOperationProviderTypesFactory.CreateFilePropertyDefinitionResult(property, isPropertyValid, exception);
        }




        #region Helper Methods
        /// <summary>
        /// The tuple order (custom, settings, unknown, known) must match the deconstruction in the
        /// constructor.
        /// </summary>
        private (ICustomPropertyCfg, Dictionary<string, string> Settings,
            IUnknownPropertySetConfiguration, Dictionary<string, IKnownPropertySetConfiguration>)
            LoadCfg(string filePropCfgFile)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, XmlDocument.Load does not fetch external DTDs or entities
            // referenced by the file.
            doc.XmlResolver = null;
            var warnings = new List<string>();

            // Checked before Load so that a missing file surfaces as FileNotFoundException naming
            // the path, not as a configuration error.
            if (File.Exists(filePropCfgFile) is false)
            {
                throw new FileNotFoundException(string.Format(Resource.FileNotFound, filePropCfgFile));
            }

            try
            {
                doc.Load(filePropCfgFile);
            }
            catch (Exception ex)
            {
                // Throw this exception instead of the standard doc.Load exception as that does not
                // make it clear to users that there is something wrong with a configuration file.
                throw new ConfigurationErrorsException(Resource.ConfigurationLoadException, ex);
            }

            // Created up front so that the early return for a file without known sets still hands
            // back an empty dictionary.
            var knownPropertySetConfigurations = new Dictionary<string, IKnownPropertySetConfiguration>();
            ICustomPropertyCfg customPropCfg;
            Dictionary<string, string> settings;
            IUnknownPropertySetConfiguration unknownPropertySetConfig;
            try
            {
                FilePropertyCfg fpConfig = null;
                // Deserializes straight from the already-loaded DOM root, so the file is parsed
                // from disk only once.
                using (XmlNodeReader reader = new XmlNodeReader(doc.DocumentElement))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(FilePropertyCfg));
                    fpConfig = (FilePropertyCfg)xmlSerializer.Deserialize(reader);
                }

                // An absent unknown set, or one marked unsupported, yields a configuration created
                // with supported false and no data types or defaults.
                if (fpConfig.PropertyConfiguration.UnknownPropertySet is null || fpConfig.PropertyConfiguration.UnknownPropertySet.supported is false)
                {
                    unknownPropertySetConfig = _providerTypesFactory.CreateUnknownPropertySetConfiguration(null, null, false);
                }
                else
                {
                    // If the DataTypes element is absent, the list stays null, which at lookup
                    // means every data type is accepted. Names that fail to convert are added to
                    // warnings.
                    var dataTypes = fpConfig.PropertyConfiguration.UnknownPropertySet.DataTypes?.Select(d => d.name).ToList().StringsToEnums<DataTypeEnum>(ref warnings);
                    var unknownPropertySetDefaultAttributes = ToProviderViewsType(fpConfig.PropertyConfiguration.UnknownPropertySet.DefaultFilePropDefAttributes, ref warnings);
                    // A supported unknown set must supply default attributes. This throw, like
                    // every failure in this block, is logged by the catch below and then rethrown.
                    if (unknownPropertySetDefaultAttributes is null)
                    {
                        throw new ArgumentNullException(Resource.UnknownPropSetDefaultAttributeMissingEx);
                    }

                    unknownPropertySetConfig = _providerTypesFactory.CreateUnknownPropertySetConfiguration(dataTypes, unknownPropertySetDefaultAttributes, supported: true);
                }

                // Custom properties are disabled when the element is absent, marked unsupported or
                // has a blank propSetId.
                if (fpConfig.PropertyConfiguration.CustomProperties is null ||
                    fpConfig.PropertyConfiguration.CustomProperties.supported is false ||
                    string.IsNullOrWhiteSpace(fpConfig.PropertyConfiguration.CustomProperties.propSetId))
                {
                    customPropCfg = _providerTypesFactory.CreateCustomPropertyCfg(false, null, null);
                }
                else
                {
                    // The dataTypes attribute is a comma-separated list, so "a,b" yields two
                    // names. Split does not trim, so spaces next to commas stay in the names.
                    var customPropCfgList = fpConfig.PropertyConfiguration.CustomProperties.dataTypes?.Split(',').StringsToEnums<DataTypeEnum>(ref warnings);

                    customPropCfg = _providerTypesFactory.CreateCustomPropertyCfg(true, fpConfig.PropertyConfiguration.CustomProperties.propSetId, customPropCfgList);
                }

                settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (fpConfig.Settings != null && fpConfig.Settings.Length > 0)
                {
                    foreach (var e in fpConfig.Settings)
                    {
                        // Because the dictionary ignores case, keys such as "Key" and "KEY"
                        // collide, and the first one read is kept.
                        if (settings.ContainsKey(e.key) is false)
                        {
                            settings.Add(e.key, e.value);
                        }
                    }
                }

                if (fpConfig.PropertyConfiguration.KnownPropertySets is null)
                {
                    return (customPropCfg, settings, unknownPropertySetConfig, knownPropertySetConfigurations);
                }

                // KnownPropertySets maps set IDs to the file property definition configurations.
                foreach (var e in fpConfig.PropertyConfiguration.KnownPropertySets)
                {
                    // A set without DataTypes gets a null list and so accepts every data type at
                    // lookup.
                    var knownPorpSetDataTypes = e.DataTypes?.Select(dt => dt.name).ToList().StringsToEnums<DataTypeEnum>(ref warnings);
                    var setId = e.id;
                    // A blank set id aborts the whole load rather than skipping that set.
                    if (string.IsNullOrWhiteSpace(setId))
                    {
                        throw new ArgumentNullException(string.Format(Resource.InvalidId, "PropSetId"));
                    }
                    var defaultAttr = ToProviderViewsType(e.DefaultFilePropDefAttributes, ref warnings);

                    // Every known set must declare default attributes, because property
                    // definitions fall back to them.
                    if (defaultAttr is null)
                    {
                        throw new ArgumentNullException(string.Format(Resource.KnownPropSetDefaultAttributeMissingEx, setId));
                    }

                    if (e.FilePropDefs is null || e.FilePropDefs.Length == 0)
                    {
                        // Assigning by indexer means a set id that repeats replaces the earlier
                        // set.
                        knownPropertySetConfigurations[setId] = _providerTypesFactory.CreateKnownPropertySetConfiguration(setId, knownPorpSetDataTypes, defaultAttr, null);
                    }
                    else
                    {
                        // Each definition is resolved against the set defaults. Rejected
                        // definitions stay in the list as null entries, and lookups skip them.
                        var filePropDefs = e.FilePropDefs.Select(filePropDef => ToProviderViewsType(filePropDef, defaultAttr, ref warnings)).ToList();

                        knownPropertySetConfigurations[setId] = _providerTypesFactory.CreateKnownPropertySetConfiguration(setId, knownPorpSetDataTypes, defaultAttr, filePropDefs);
                    }
                }
            }
            catch(Exception ex)
            {
                // Every failure during parsing is logged here and rethrown unchanged, keeping its
                // original stack trace.
                _logging.LogException(ex);
                throw;
            }

            // Any conversion or id warning fails the load. Each warning appears in the inner
            // exception's message on its own line, prefixed with "-- ".
            if (warnings != null && warnings.Count > 0)
            {
                _logging.LogWarning(string.Join("\n", warnings));
                throw new ConfigurationErrorsException(Resource.ConfigurationParseException, new Exception("-- " + string.Join("\n-- ", warnings.ToArray())));
            }
            return (customPropCfg, settings, unknownPropertySetConfig, knownPropertySetConfigurations);
        }

        /// <summary>
        /// Text after the last "!" is treated as a resource key. For "Label!KeyA" the key "KeyA" is
        /// looked up first in the custom manager and then in Resource, using Resource.Culture. If
        /// there is no "!", or neither source has the key, the input is returned unchanged, "!"
        /// included.
        /// </summary>
        private string GetLocalizedString(string inputValue)
        {
            if (inputValue is null)
            {
                return null;
            }

            var localizedStr = string.Empty;
            var index = inputValue.LastIndexOf("!");
            if (index > -1)
            {
                var resKey = inputValue.Substring(index + 1);
                if (string.IsNullOrWhiteSpace(resKey) is false)
                {
                    if (null != CustomDisplayNameManager)
                    {
                        localizedStr = CustomDisplayNameManager.GetString(resKey, Resource.Culture);
                    }
                    if (string.IsNullOrEmpty(localizedStr))
                        localizedStr = Resource.ResourceManager.GetString(resKey, Resource.Culture);
                }
            }

            if (string.IsNullOrEmpty(localizedStr))
                localizedStr = inputValue;
            return localizedStr;
        }

        /// <summary>
        /// Builds the unknown-set defaults. Enum strings that fail to convert become null and add a
        /// warning, and canCreateNew is copied as deserialized.
        /// </summary>
        private IDefaultFilePropDefAttributes ToProviderViewsType(FilePropertyCfgPropertyConfigurationUnknownPropertySetDefaultFilePropDefAttributes defAttributes, ref List<string> warnings)
        {
            if (defAttributes is null)
            {
                return null;
            }

            var classification = defAttributes.classification?.StringToEnum<ClassificationEnum>(ref warnings);

            var rw = defAttributes.rw?.StringToEnum<ReadWriteEnum>(ref warnings);

            var canCreateNew = defAttributes.canCreateNew;

            var displaySuffix = defAttributes.displayNameSuffix;

            return _providerTypesFactory.CreateDefaultFilePropDefAttributes(rw, canCreateNew, classification, displaySuffix);
        }

        /// <summary>
        /// Builds a known set's defaults the same way, except that canCreateNew is left null when
        /// the XML omitted it.
        /// </summary>
        private IDefaultFilePropDefAttributes ToProviderViewsType(FilePropertyCfgPropertyConfigurationPropertySetDefaultFilePropDefAttributes defAttributes, ref List<string> warnings)
        {
            if (defAttributes is null)
            {
                return null;
            }

            var classification = defAttributes.classification?.StringToEnum<ClassificationEnum>(ref warnings);

            var rw = defAttributes.rw?.StringToEnum<ReadWriteEnum>(ref warnings);

            // Null here makes lookups and definitions fall back to false instead of taking the
            // deserializer's default value.
            bool? canCreateNew = defAttributes.canCreateNewSpecified is false ? null : defAttributes.canCreateNew;

            var displaySuffix = defAttributes.displayNameSuffix;

            return _providerTypesFactory.CreateDefaultFilePropDefAttributes(rw, canCreateNew, classification, displaySuffix);

        }

        /// <summary>
        /// This method takes as input the classes from XML deserialization (other parameters), and build
        /// the object to be exposed to providers.
        /// 
        /// Input ReadWrite/Classification/CanCreateNew fallsback to default value configuration if not set
        /// </summary>
        private IFilePropDef? ToProviderViewsType(FilePropertyCfgPropertyConfigurationPropertySetFilePropDef filePropsDef, IDefaultFilePropDefAttributes defAttr, ref List<string> warningList)
        {
            if (filePropsDef is null)
            {
                return null;
            }

            // A definition without an id adds a warning and is dropped, which in turn makes the
            // whole load fail.
            var id = filePropsDef.id;
            if (string.IsNullOrWhiteSpace(id))
            {
                warningList.Add(Resource.IdFieldIsEmpty);
                return null;
            }
            // A missing dataType drops the definition silently. A value that cannot be converted
            // drops it through whatever StringToEnum records.
            var datatype = filePropsDef.dataType?.StringToEnum<DataTypeEnum>(ref warningList);
            if (datatype == null)
            {
                return null;
            }

            ReadWriteEnum readWrite;
            // An explicit rw overrides the set default. An absent or unconvertible value falls
            // back to the default, and then to ReadAndWrite.
            if (filePropsDef.rw == null)
            {
                readWrite = defAttr.ReadWrite ?? ReadWriteEnum.ReadAndWrite;
            }
            else
            {
                var rw = filePropsDef.rw.StringToEnum<ReadWriteEnum>(ref warningList);
                readWrite = rw ?? (defAttr.ReadWrite ?? ReadWriteEnum.ReadAndWrite);
            }

            ClassificationEnum classification;
            // Same fallback chain as rw, ending at Custom when neither the definition nor the set
            // gives a classification.
            if (filePropsDef.classification == null)
            {
                classification = defAttr.Classification ?? ClassificationEnum.Custom;
            }
            else
            {
                var cf = filePropsDef.classification.StringToEnum<ClassificationEnum>(ref warningList);
                classification = cf ?? (defAttr.Classification ?? ClassificationEnum.Custom);
            }

            string displayName = GetLocalizedString(filePropsDef.displayName);
            // canCreateNew falls back to the set default and then to false. canRemove has no
            // set-level default, so it is true only when explicitly specified as true.
            bool canCreateNew = filePropsDef.canCreateNewSpecified ? filePropsDef.canCreateNew : (defAttr.CanCreateNew ?? false);
            bool canRemove = filePropsDef.canRemoveSpecified && filePropsDef.canRemove;
            // The display-name suffix always comes from the set defaults; a definition cannot set
            // its own.
            return _providerTypesFactory.CreateFilePropDef(id, (DataTypeEnum)datatype, readWrite, canRemove, canCreateNew, displayName, defAttr.DisplayNameSuffix, classification, filePropsDef.globalKey);
        }

        #endregion Helper Methods
    }
}
