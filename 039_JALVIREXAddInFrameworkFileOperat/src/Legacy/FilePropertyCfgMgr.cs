/*
 * Loads an XML file-property configuration once, at construction, then answers lookups that decide
 * how a given property may be used. LoadCfg deserializes the document and builds the unknown-set,
 * custom-property, settings and known-set views. It collects conversion warnings in one shared
 * list, and any warning left in it fails the load. GetFilePropertyDefinition reads those views: it
 * tries the known set with the given id first, then the unknown-set defaults. It returns the
 * chosen access, classification and display name, plus an error when no definition applies.
 * Display names containing '!' are resolved through resource managers while loading.
 */
namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;
    using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
    using JALVIREX.Common.Utils;
    using JALVIREX.SDK.Common;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Resources;
    using System.Xml;
    using System.Xml.Serialization;

    using MafContract = JALVIREX.AddIns.Contracts;

    public class FilePropertyCfgMgr : JALVIREX.Providers.Contracts.IFilePropertyCfgMgr
    {
        /// <summary>
        /// Optional resource source, tried before the built-in resources when a display name refers
        /// to a resource id; null means only the built-in resources are used.
        /// </summary>
        public ResourceManager CustomDisplayNameManager { get; private set; }

        /// <summary>
        /// Loads the file immediately, so a missing, unreadable or invalid file makes construction
        /// throw.
        /// </summary>
        public FilePropertyCfgMgr(string configFile)
        {
            this.CustomDisplayNameManager = null;
            this.LoadCfg(configFile);
        }

        public FilePropertyCfgMgr(string configFile, ResourceManager customDisplayNameManager)
        {
            // Assigned before LoadCfg because GetLocalizedString reads this manager while property
            // definitions are being converted.
            this.CustomDisplayNameManager = customDisplayNameManager;
            this.LoadCfg(configFile);
        }

        public CustomPropertyCfg CustomProperty { get; private set; }

        /// <summary>
        /// Keyed by property set id with the default, case-sensitive string comparer; a later set
        /// in the file with the same id replaces an earlier one.
        /// </summary>
        public Dictionary<string, KnownPropertySetConfiguration> KnownPropertySetConfigurations { get; private set; }

        public UnknownPropertySetConfiguration UnknownPropertySetConfiguration { get; private set; }

        /// <summary>
        /// Keys are case-insensitive; when a key appears more than once in the file, the first
        /// value is kept.
        /// </summary>
        public Dictionary<string, string> Settings { get; private set; }

        #region --- IFilePropertyCfgMgr ---

        /// <summary>
        /// Builds a new dictionary on every read, so changes to the returned map do not touch this
        /// object; a null source stays null.
        /// </summary>
        IReadOnlyDictionary<string, JALVIREX.Providers.Contracts.IKnownPropertySetConfiguration> JALVIREX.Providers.Contracts.IFilePropertyCfgMgr.KnownPropertySetConfigurations =>
            this.KnownPropertySetConfigurations?.ToDictionary(kvp => kvp.Key, kvp => (JALVIREX.Providers.Contracts.IKnownPropertySetConfiguration)kvp.Value);

        JALVIREX.Providers.Contracts.IUnknownPropertySetConfiguration JALVIREX.Providers.Contracts.IFilePropertyCfgMgr.UnknownPropertySetConfiguration => this.UnknownPropertySetConfiguration;

        JALVIREX.Providers.Contracts.ICustomPropertyCfg JALVIREX.Providers.Contracts.IFilePropertyCfgMgr.CustomProperty => this.CustomProperty;

        #endregion --- IFilePropertyCfgMgr ---

        /// <summary>
        /// Resolves one property to a FileProperty plus a success flag. A failed lookup throws
        /// nothing; the error is returned instead. Checks run in order: blank ids, the known set
        /// with this id, then the unknown-set defaults, and otherwise not found.
        /// </summary>
        public FilePropertyDefinitionResult GetFilePropertyDefinition(
            string propId,
            string propSetId,
            FileProperties.DataTypeEnum dataType,
            string providerId = "")
        {
            // Starting values that apply unless overridden: the property id serves as both display
            // name and display name id, access is Read, and the property can be neither created
            // nor removed.
            string locDisplayName = propId;
            string displayNameId = propId;
            string displayNameSuffix = string.Empty;
            FileProperties.ReadWriteEnum rw = FileProperties.ReadWriteEnum.Read;
            bool canCreateNew = false;
            bool canRemove = false;
            FileProperties.ClassificationEnum classification = FileProperties.ClassificationEnum.None;
            string globalKey = string.Empty;
            // Stays empty on success; any non-blank message marks the lookup as failed at the end.
            string result = string.Empty;
            // Cleared only when the definition comes from the unknown-set defaults.
            bool defaultKnowPropDef = true;

            if (string.IsNullOrWhiteSpace(propSetId))
            {
                result = string.Format(Resource.InvalidId, "PropSetId");
            }
            else if (string.IsNullOrWhiteSpace(propId))
            {
                result = string.Format(Resource.InvalidId, "PropId");
            }
            else if (this.KnownPropertySetConfigurations.TryGetValue(propSetId, out KnownPropertySetConfiguration knownPropertySet))
            {
                // A null list allows every data type; an empty list rejects every type.
                if (
                    knownPropertySet.SupportedDataTypes != null &&
                    !knownPropertySet.SupportedDataTypes.Contains(dataType))
                {
                    result = Resource.DataTypeNotSupported;
                }
                else
                {
                    IEnumerable<FilePropDef> filePropDefEnum = null;

                    if (knownPropertySet.FilePropDefs != null)
                    {
                        // A match needs both the same id, compared case-sensitively, and the same
                        // data type. Null entries are skipped because the loader stores null for
                        // definitions it could not convert.
                        filePropDefEnum = knownPropertySet
                            .FilePropDefs
                            .Where(v => v != null && v.Id.Equals(propId))
                            .Where(v => v.DataType == dataType);
                    }

                    // With no explicit definition, the set's defaults apply. A null ReadWrite in
                    // the defaults is not None, so it passes this check and becomes Read below.
                    if (filePropDefEnum == null || (!filePropDefEnum.Any()))
                    {
                        if (knownPropertySet.DefaultAttributes == null || knownPropertySet.DefaultAttributes.ReadWrite == FileProperties.ReadWriteEnum.None)
                        {
                            result = Resource.RestrictedAccessProperty;
                            rw = ReadWriteEnum.None;
                        }
                        else
                        {
                            // Here the display name stays the property id, removal stays
                            // disallowed and the global key stays empty.
                            displayNameSuffix = knownPropertySet.DefaultAttributes.DisplayNameSuffix;
                            rw = knownPropertySet.DefaultAttributes.ReadWrite ?? ReadWriteEnum.Read;
                            canCreateNew = knownPropertySet.DefaultAttributes.CanCreateNew ?? false;
                            classification = knownPropertySet.DefaultAttributes.Classification.GetValueOrDefault();
                        }
                    }
                    else
                    {
                        // Only the first match is used when the file lists the same id and type
                        // more than once.
                        FilePropDef filePropDef = filePropDefEnum.First();

                        // An explicit None blocks the property even when the set's defaults would
                        // allow it.
                        if (filePropDef.ReadWrite != ReadWriteEnum.None)
                        {
                            rw = filePropDef.ReadWrite;
                            classification = filePropDef.Classification;
                            canCreateNew = filePropDef.CanCreateNew;
                            canRemove = filePropDef.CanRemove;
                            displayNameSuffix = filePropDef.DisplayNameSuffix;

                            // A blank display name keeps the property id as the name.
                            if (!string.IsNullOrWhiteSpace(filePropDef.DisplayName))
                            {
                                locDisplayName = filePropDef.DisplayName;
                                displayNameId = filePropDef.DisplayName;
                            }

                            globalKey = filePropDef.GlobalKey;
                        }
                        else
                        {
                            result = Resource.RestrictedAccessProperty;
                            rw = ReadWriteEnum.None;
                        }
                    }
                }
            }
            else if (this.UnknownPropertySetConfiguration.IsSupported)
            {
                if (this.UnknownPropertySetConfiguration.SupportedDataTypes != null &&
                    !this.UnknownPropertySetConfiguration.SupportedDataTypes.Contains(dataType))
                {
                    result = Resource.DataTypeNotSupported;
                }
                else if (this.UnknownPropertySetConfiguration.DefaultAttributes == null || this.UnknownPropertySetConfiguration.DefaultAttributes.ReadWrite == ReadWriteEnum.None)
                {
                    result = Resource.RestrictedAccessProperty;
                    rw = ReadWriteEnum.None;
                }
                else
                {
                    defaultKnowPropDef = false;

                    displayNameSuffix = this.UnknownPropertySetConfiguration.DefaultAttributes.DisplayNameSuffix;
                    rw = this.UnknownPropertySetConfiguration.DefaultAttributes.ReadWrite ?? ReadWriteEnum.Read;
                    canCreateNew = this.UnknownPropertySetConfiguration.DefaultAttributes.CanCreateNew ?? false;
                    classification =
                        this.UnknownPropertySetConfiguration.DefaultAttributes.Classification.GetValueOrDefault();
                }
            }
            else
            {
                result = Resource.PropertyDefinitionCannotBeFound;
            }

            // Example: an unknown set id while unknown sets are unsupported leaves the not-found
            // message in result. Success is then false, and the error is a
            // FilePropertyDefinitionException with that text.
            bool success = string.IsNullOrWhiteSpace(result);

            Exception error = success ? null : new JALVIREX.SDK.Common.FilePropertyDefinitionException(result);

            // The FileProperty is built even on failure, carrying the starting values or the None
            // access set above. Its display name id is the id plus the suffix: 'Title' with suffix
            // ' X' gives 'Title X', and a null suffix adds nothing.
            return new FilePropertyDefinitionResult(
                new FileProperty(propId, propSetId, dataType, null, locDisplayName, displayNameId + displayNameSuffix, rw, canRemove, canCreateNew, classification, globalKey, null, providerId, success && defaultKnowPropDef, null),
                success,
                error);
        }

        /// <summary>
        /// Parses the file and fills every configuration property. Structural problems throw at
        /// once; bad enum values and empty definition ids only add warnings, which are reported
        /// together after the sections are read.
        /// </summary>
        private void LoadCfg(string filePropCfgFile)
        {
            XmlDocument doc = new XmlDocument();
            List<string> warnings = new List<string>();

            // Checked first so a missing file gives a file-not-found message rather than an XML
            // load error.
            if (!File.Exists(filePropCfgFile))
            {
                throw new Exception(string.Format(Resource.FileNotFound, filePropCfgFile));
            }

            try
            {
                doc.Load(filePropCfgFile);
            }
            catch (Exception e)
            {
                // Wraps any read or XML syntax error, keeping the original as the inner exception.
                throw new Exception(Resource.ConfigurationLoadException, e);
            }

            try
            {
                FilePropertyCfg filePropCfg = null;
                // Deserializes from the already loaded document into the FilePropertyCfg object
                // graph.
                using (XmlNodeReader reader = new XmlNodeReader(doc.DocumentElement))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(FilePropertyCfg));
                    filePropCfg = (FilePropertyCfg)xmlSerializer.Deserialize(reader);
                }

                #region Handling Unknown Property Set

                // A missing element, or supported set to false, gives an unsupported configuration
                // with no types or defaults, which makes lookups for unknown sets fail.
                if (filePropCfg.PropertyConfiguration.UnknownPropertySet == null ||
                    !filePropCfg.PropertyConfiguration.UnknownPropertySet.supported)
                {
                    this.UnknownPropertySetConfiguration = new UnknownPropertySetConfiguration(null, null, false);
                }
                else
                {
                    // A missing data type list stays null, which the lookup treats as allowing
                    // every type.
                    var supportedDataType = filePropCfg.PropertyConfiguration.UnknownPropertySet.DataTypes == null
                        ? null
                        : filePropCfg
                            .PropertyConfiguration
                            .UnknownPropertySet
                            .DataTypes
                            .Select(d => d.name)
                            .StringsToEnums<FileProperties.DataTypeEnum>(ref warnings);

                    DefaultFilePropDefAttributes defAttrs = ToProviderViewsType(
                        filePropCfg.PropertyConfiguration.UnknownPropertySet.DefaultFilePropDefAttributes,
                        ref warnings);

                    // A supported unknown set must carry default attributes, since they are the
                    // only source of access rights for its properties.
                    if (defAttrs == null)
                    {
                        throw new ArgumentNullException(Resource.UnknownPropSetDefaultAttributeMissingEx);
                    }

                    this.UnknownPropertySetConfiguration = new UnknownPropertySetConfiguration(supportedDataType, defAttrs, true);
                }

                #endregion Handling Unknown Property Set

                #region Handling Custom Property Set

                // Custom properties count as supported only when the element exists, is marked
                // supported and names a property set id.
                if (filePropCfg.PropertyConfiguration.CustomProperties == null || !filePropCfg.PropertyConfiguration.CustomProperties.supported || string.IsNullOrWhiteSpace(filePropCfg.PropertyConfiguration.CustomProperties.propSetId))
                {
                    CustomProperty = new CustomPropertyCfg(false, null, null);
                }
                else
                {
                    // Data types arrive as one comma-separated string: 'A,B' gives two names to
                    // convert. The pieces are not trimmed here.
                    var supportedDataType = filePropCfg.PropertyConfiguration.CustomProperties.dataTypes == null
                        ? null
                        : filePropCfg
                            .PropertyConfiguration
                            .CustomProperties
                            .dataTypes
                            .Split(',')
                            .ToList()
                            .StringsToEnums<FileProperties.DataTypeEnum>(ref warnings);

                    CustomProperty = new CustomPropertyCfg(
                        true,
                        filePropCfg.PropertyConfiguration.CustomProperties.propSetId,
                        supportedDataType);
                }

                #endregion Handling Custom Property Set

                #region Handling Settings Element

                // Created even when the file has no settings, so callers get an empty dictionary
                // rather than null.
                Settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (filePropCfg.Settings != null && filePropCfg.Settings.Length > 0)
                {
                    foreach (var setting in filePropCfg.Settings)
                    {
                        if (!Settings.ContainsKey(setting.key))
                        {
                            Settings.Add(setting.key, setting.value);
                        }
                    }
                }

                #endregion Handling Settings Element

                #region Handling Known Property Sets

                // Created before the null check so the lookup can always call TryGetValue on it.
                KnownPropertySetConfigurations = new Dictionary<string, KnownPropertySetConfiguration>();

                if (filePropCfg.PropertyConfiguration.KnownPropertySets == null)
                {
                    // Leaves the known sets empty, so every lookup goes to the unknown-set
                    // handling.
                    return;
                }

                foreach (
                    FilePropertyCfgPropertyConfigurationPropertySet item in
                    filePropCfg.PropertyConfiguration.KnownPropertySets)
                {
                    List<FileProperties.DataTypeEnum> supportedDataType = item.DataTypes == null
                        ? null
                        : item
                            .DataTypes
                            .Select(dt => dt.name)
                            .StringsToEnums<FileProperties.DataTypeEnum>(ref warnings);

                    string propSetId = item.id;

                    // A known set without an id cannot be keyed, so the whole load fails.
                    if (string.IsNullOrWhiteSpace(propSetId))
                    {
                        throw new ArgumentNullException(string.Format(Resource.InvalidId, "PropSetId"));
                    }

                    DefaultFilePropDefAttributes defaultAttr = ToProviderViewsType(
                        item.DefaultFilePropDefAttributes,
                        ref warnings);

                    // Each known set needs default attributes. They are the fallback for
                    // properties the set does not list, and they fill values that listed
                    // definitions leave out.
                    if (defaultAttr == null)
                    {
                        throw new ArgumentNullException(
                            string.Format(Resource.KnownPropSetDefaultAttributeMissingEx, propSetId));
                    }

                    // With no listed definitions, the set is stored with null definitions, so
                    // every lookup in it uses the defaults.
                    if (item.FilePropDefs == null || item.FilePropDefs.Length == 0)
                    {
                        KnownPropertySetConfigurations[propSetId] =
                            new KnownPropertySetConfiguration(propSetId, supportedDataType, defaultAttr, null);
                    }
                    else
                    {
                        // Each definition inherits missing values from the set's defaults; entries
                        // that cannot be converted become null in the list.
                        List<FilePropDef> filePropDefs = item.FilePropDefs
                            .Select(filePropDef => ToProviderViewsType(filePropDef, defaultAttr, ref warnings))
                            .ToList();

                        KnownPropertySetConfigurations[propSetId] =
                            new KnownPropertySetConfiguration(propSetId, supportedDataType, defaultAttr, filePropDefs);
                    }
                }

                #endregion Handling Known Property Sets
            }
            catch (Exception ex)
            {
                // Logged here so deserialization and structural failures reach the log before the
                // exception is passed on.
                Log.Logging.LogException(ex);
                throw ex;
            }

            // Warnings do not stop parsing, but any collected warning fails the load once the
            // sections are read. Two warnings 'a' and 'b' become the inner message '-- a' and '--
            // b' on separate lines.
            if (warnings != null && warnings.Count > 0)
            {
                Log.Logging.LogWarning(String.Join("\n", warnings));
                throw new Exception(Resource.ConfigurationParseException, new Exception("-- " + String.Join("\n-- ", warnings.ToArray())));
            }
        }

        /// <summary>
        /// Resolves a display name that may point at a resource. The text after the last '!' is the
        /// resource id, looked up first in the custom manager, then in the built-in resources, both
        /// for Resource.Culture. Example: 'Doc!Title' looks up 'Title'; if neither source returns
        /// text, the whole input 'Doc!Title' is returned. Text without '!', or ending in '!', comes
        /// back unchanged, and null stays null.
        /// </summary>
        private string GetLocalizedString(string inputValue)
        {
            if (inputValue == null)
            {
                return null;
            }

            string retValue = string.Empty;
            int lastIndex = inputValue.LastIndexOf("!");

            if (lastIndex > -1)
            {
                string resourceId = inputValue.Substring(lastIndex + 1);
                if (!string.IsNullOrWhiteSpace(resourceId))
                {
                    if (this.CustomDisplayNameManager != null)
                    {
                        retValue = this.CustomDisplayNameManager.GetString(resourceId, Resource.Culture);
                    }

                    if (string.IsNullOrEmpty(retValue))
                    {
                        retValue = Resource.ResourceManager.GetString(resourceId, Resource.Culture);
                    }
                }
            }

            if (string.IsNullOrEmpty(retValue))
            {
                retValue = inputValue;
            }

            return retValue;
        }

        /// <summary>
        /// Converts the unknown set's default attributes. Null input gives null, which LoadCfg
        /// turns into an error. A missing rw or classification stays null, so the lookup can apply
        /// its own fallbacks.
        /// </summary>
        private DefaultFilePropDefAttributes ToProviderViewsType(
            FilePropertyCfgPropertyConfigurationUnknownPropertySetDefaultFilePropDefAttributes defAttributes,
            ref List<string> warnings)
        {
            if (defAttributes == null)
            {
                return null;
            }

            return new DefaultFilePropDefAttributes(
                defAttributes.rw == null ? (ReadWriteEnum?)null : defAttributes.rw.StringToEnum<ReadWriteEnum>(ref warnings),
                defAttributes.canCreateNew,
                defAttributes.classification == null ? (ClassificationEnum?)null : defAttributes.classification.StringToEnum<ClassificationEnum>(ref warnings),
                defAttributes.displayNameSuffix);
        }

        /// <summary>
        /// Works like the overload above, but for known sets: canCreateNew is taken only when the
        /// file marks it as specified, otherwise it is left null.
        /// </summary>
        private DefaultFilePropDefAttributes ToProviderViewsType(
            FilePropertyCfgPropertyConfigurationPropertySetDefaultFilePropDefAttributes defAttributes,
            ref List<string> warnings)
        {
            if (defAttributes == null)
            {
                return null;
            }

            return new DefaultFilePropDefAttributes(
                defAttributes.rw == null ? (ReadWriteEnum?)null : defAttributes.rw.StringToEnum<ReadWriteEnum>(ref warnings),
                defAttributes.canCreateNewSpecified ? defAttributes.canCreateNew : (bool?)null,
                defAttributes.classification == null ? (ClassificationEnum?)null : defAttributes.classification.StringToEnum<ClassificationEnum>(ref warnings),
                defAttributes.displayNameSuffix);
        }

        /// <summary>
        /// Converts one listed property definition, filling unspecified values from the set's
        /// defaults. Returns null when the id is blank (adding a warning) or when the data type is
        /// absent or does not convert.
        /// </summary>
        private FilePropDef ToProviderViewsType(
            FilePropertyCfgPropertyConfigurationPropertySetFilePropDef filePropsDef,
            DefaultFilePropDefAttributes defAttr,
            ref List<string> warningList)
        {
            if (filePropsDef == null)
            {
                return null;
            }

            string id = filePropsDef.id;
            if (string.IsNullOrWhiteSpace(id))
            {
                warningList.Add(Resource.IdFieldIsEmpty);
                return null;
            }

            DataTypeEnum? dataType = filePropsDef.dataType == null ? (DataTypeEnum?)null : filePropsDef.dataType.StringToEnum<DataTypeEnum>(ref warningList);
            if (dataType == null)
            {
                return null;
            }

            // Precedence: the definition's own value if it converts, then the set default, then
            // Read. Example: with rw missing and a null default ReadWrite, the result is Read.
            ReadWriteEnum rw = filePropsDef.rw == null
                ? defAttr.ReadWrite ?? ReadWriteEnum.Read
                : filePropsDef.rw.StringToEnum<ReadWriteEnum>(ref warningList) ?? (defAttr.ReadWrite ?? ReadWriteEnum.Read);

            // Classification follows the same precedence, ending at the enum's default value
            // rather than at a named member.
            ClassificationEnum classification = filePropsDef.classification == null
                ? defAttr.Classification.GetValueOrDefault()
                : filePropsDef.classification.StringToEnum<ClassificationEnum>(ref warningList) ?? defAttr.Classification.GetValueOrDefault();

            string displayName = GetLocalizedString(filePropsDef.displayName);

            // canRemove is never inherited from the defaults; it is true only when the definition
            // specifies it as true.
            bool canCreateNew = filePropsDef.canCreateNewSpecified ? filePropsDef.canCreateNew : (defAttr.CanCreateNew ?? false);
            bool canRemove = filePropsDef.canRemoveSpecified && filePropsDef.canRemove;

            // The suffix always comes from the set's defaults; a listed definition's own suffix is
            // not read.
            return new FilePropDef(id, dataType.Value, rw, canRemove, canCreateNew, displayName, defAttr.DisplayNameSuffix, classification, filePropsDef.globalKey);
        }

        /// <summary>
        /// Contract-facing entry point: converts the contract data type to the provider-view enum
        /// and hands off to the main overload.
        /// </summary>
        public MafContract.IFilePropertyDefinitionResult GetFilePropertyDefinition(
            string propId,
            string propSetId,
            MafContract.DataTypeEnum dataType,
            string providerId = "")
        {
            return this.GetFilePropertyDefinition(
                propId,
                propSetId,
                dataType.ConvertDataTypeEnumToMaf(),
                providerId);
        }
    }
}
