using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using CfgExtensions = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ExtensionMethods.CfgExtensions;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils
{

    /// <summary>
    /// Configuration wraps properties that are set in the configuration file - <path>/ProviderCfg.cfg.
    /// </summary>
    public sealed class FileReferenceServiceConfig
    {
        private readonly ProviderConfiguration _cfg;

        /// <summary>
        /// Internal so that only framework code can bind a configuration to a provider.
        /// </summary>
        internal FileReferenceServiceConfig(ProviderConfiguration cfg)
        {
            _cfg = cfg;
        }

        ///<summary>
        /// Indicates whether file reference service is enabled or disabled.
        ///</summary>
        public EnabledStatusCfg Enabled => CfgExtensions.CreateEnableStatusCfg(_cfg, "ReferenceService.Enabled");

        ///<summary>
        /// Indicates whether caching is enabled.
        ///</summary>
        public BoolCfg CacheEnabled => CfgExtensions.CreateBoolCfg(_cfg, "ReferenceService.CacheEnabled");

        /// <summary>
        /// The configured extensions that will receive the file reference service call.
        /// </summary>
        public StringsCfg SupportedExtensions => Extensions("ReferenceService.SupportedExtensions");

        /// <summary>
        /// The configured extensions that are not supported by the file reference service.
        /// </summary>
        public StringsCfg UnsupportedExtensions => Extensions("ReferenceService.UnsupportedExtensions");

        /// <summary>
        /// The configured extensions that filter (negative list) out the file reference service call.
        /// </summary>
        public StringsCfg FilteredExtensions => Extensions("ReferenceService.FilteredExtensions");

        ///<summary>
        /// Priority for provider.  Vault provider might use this value to determine which provider gets called.
        ///</summary>
        public IntegerCfg Priority => CfgExtensions.CreateIntegerCfg(_cfg, "ReferenceService.Priority");

        /// <summary>
        /// Whether the File reference provider can be safely invoked in a multi-threaded context.
        /// </summary>
        public BoolCfg ThreadSafe => CfgExtensions.CreateBoolCfg(_cfg, "ReferenceService.ThreadSafe");

        /// <summary>
        /// Extensions e.g. dwg, idw. dwf. The extensions supports. In the format of comma separated string.
        /// </summary>
        private StringsCfg Extensions(string settingName)
        {
            var keys = new List<string>();

            // Only the ".Default" value is read; a null, empty or whitespace value yields an empty
            // list.
            string extensionString = _cfg.GetAppSettingValue($"{settingName}.Default");
            if (!string.IsNullOrWhiteSpace(extensionString))
            {
                var locallyListedKeys = extensionString.Split(',');
                foreach (var key in locallyListedKeys)
                {
                    // Example: " *.DWG" becomes "dwg" after lowering, trimming spaces and
                    // stripping leading asterisks.
                    var normalizedKey = key.ToLower(System.Globalization.CultureInfo.CurrentCulture).Trim();
                    // Trim runs before TrimStart, so a space between the asterisk and the name, as
                    // in "* dwg", is left in place.
                    normalizedKey = normalizedKey.TrimStart(new char[] { '*' });    // remove prefix if any

                    // Duplicates are dropped after normalization, so "DWG,*.dwg" gives the single
                    // key "dwg"; first occurrence order is kept.
                    if (!keys.Contains(normalizedKey))
                    {
                        // An empty entry such as the one between ",," normalizes to an empty
                        // string and is added once.
                        keys.Add(normalizedKey);
                    }
                }
            }

            // A missing or unparsable ".ReadOnly" value counts as not read-only.
            if (!bool.TryParse(_cfg.GetAppSettingValue($"{settingName}.ReadOnly"), out bool readOnly))
            {
                readOnly = false;
            }

            // The same list is passed as both the value and the default value.
            return new StringsCfg(keys, readOnly, keys);
        }
    }


    /// <summary>
    /// Base class for reference services.
    /// </summary>
    public abstract class FileReferenceServiceConfigurationBase : JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.IFileReferenceServiceConfiguration, JALVIREX.AddIns.Contracts.IFileReferenceServiceConfiguration
    {
        /// <summary>
        /// The method that retrieve the FileReferenceServiceConfig outputs into provider.
        /// </summary>
        protected abstract FileReferenceServiceConfig GetFileReferenceServiceConfiguration();

        /// <summary>
        /// Indicates whether caching is enabled.
        /// </summary>
        public virtual BoolCfg CacheEnabled =>
            (GetFileReferenceServiceConfiguration() ?? throw new ConfigurationNotFoundException(Resource.RefSvcConfigNotFoundException)).CacheEnabled;

        /// <summary>
        /// Indicates whether file reference service is enabled or disabled.
        /// </summary>
        public virtual EnabledStatusCfg Enabled =>
            (GetFileReferenceServiceConfiguration() ?? throw new ConfigurationNotFoundException(Resource.RefSvcConfigNotFoundException)).Enabled;

        /// <summary>
        /// The configured extensions that filter (negative list) out the file reference service call.
        /// </summary>
        public virtual StringsCfg FilteredExtensions =>
            (GetFileReferenceServiceConfiguration() ?? throw new ConfigurationNotFoundException(Resource.RefSvcConfigNotFoundException)).FilteredExtensions;

        /// <summary>
        /// Priority for provider.  Vault provider might use this value to determine which provider gets called.
        /// </summary>
        public virtual IntegerCfg Priority =>
            (GetFileReferenceServiceConfiguration() ?? throw new ConfigurationNotFoundException(Resource.RefSvcConfigNotFoundException)).Priority;

        /// <summary>
        /// The configured extensions that will receive the file reference service call.
        /// </summary>
        public virtual StringsCfg SupportedExtensions =>
            (GetFileReferenceServiceConfiguration() ?? throw new ConfigurationNotFoundException(Resource.RefSvcConfigNotFoundException)).SupportedExtensions;

        /// <summary>
        /// Whether the File reference provider can be safely invoked in a multi-threaded context.
        /// </summary>
        public virtual BoolCfg ThreadSafe =>
            (GetFileReferenceServiceConfiguration() ?? throw new ConfigurationNotFoundException(Resource.RefSvcConfigNotFoundException)).ThreadSafe;

        /// <summary>
        /// The configured extensions that are not supported by the file reference service.
        /// </summary>
        public virtual StringsCfg UnsupportedExtensions =>
            (GetFileReferenceServiceConfiguration() ?? throw new ConfigurationNotFoundException(Resource.RefSvcConfigNotFoundException)).UnsupportedExtensions;

        // Contract implementation
        JALVIREX.AddIns.Contracts.IStringsCfg JALVIREX.AddIns.Contracts.IFileReferenceServiceConfiguration.FilteredExtensions => FilteredExtensions;

        // Contract implementation
        JALVIREX.AddIns.Contracts.IEnabledStatusCfg JALVIREX.AddIns.Contracts.IFileReferenceServiceConfiguration.Enabled => Enabled;

        // Contract implementation
        JALVIREX.AddIns.Contracts.IBoolCfg JALVIREX.AddIns.Contracts.IFileReferenceServiceConfiguration.CacheEnabled => CacheEnabled;

        // Contract implementation
        JALVIREX.AddIns.Contracts.IBoolCfg JALVIREX.AddIns.Contracts.IFileReferenceServiceConfiguration.ThreadSafe => ThreadSafe;

        // Contract implementation
        JALVIREX.AddIns.Contracts.IStringsCfg JALVIREX.AddIns.Contracts.IFileReferenceServiceConfiguration.SupportedExtensions => SupportedExtensions;

        // Contract implementation
        JALVIREX.AddIns.Contracts.IStringsCfg JALVIREX.AddIns.Contracts.IFileReferenceServiceConfiguration.UnsupportedExtensions => UnsupportedExtensions;

        // Contract implementation
        JALVIREX.AddIns.Contracts.IIntegerCfg JALVIREX.AddIns.Contracts.IFileReferenceServiceConfiguration.Priority => Priority;

        /// <summary>
        /// Default is no properties; derived services override to expose their own.
        /// </summary>
        public virtual ProviderProperty[] Properties()
        {
            return Array.Empty<ProviderProperty>();
        }

        // Contract implementation
        System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IProviderProperty> JALVIREX.AddIns.Contracts.IFileReferenceServiceConfiguration.Properties() =>
            this.Properties().Cast<JALVIREX.AddIns.Contracts.IProviderProperty>();

    }


    /// <summary>
    /// Base class for reference services.
    /// </summary>
    public abstract class FileReferenceServiceBase : JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.IFileReferenceService, JALVIREX.AddIns.Contracts.IFileReferenceService
    {
        private readonly IFileReferenceServiceBaseInternal _fileReferenceServiceBaseInternal;

        /// <summary>
        /// Constructor for FileReferenceServices
        /// </summary>
        protected FileReferenceServiceBase()
        {
            // Passing this during construction means the internal implementation receives a not
            // yet fully constructed derived object.
            _fileReferenceServiceBaseInternal = ServiceCollection.CreateFileReferenceServiceBaseInternal(this);
        }

        /// <summary>
        /// Returns true if this file reference service is capable of updating file references.
        /// </summary>
        public virtual bool SupportsUpdate => _fileReferenceServiceBaseInternal.SupportsUpdate;

        /// <summary>
        /// Returns true if this file reference service permits file references to be modified by the user.
        /// </summary>
        public abstract bool SupportsReferenceUpdates { get; }

        /// <summary>
        /// Retrieves the references from a file.
        /// </summary>
        /// <param name="file">The file being queried for references.</param>
        /// <param name="properties">The property values.</param>
        /// <returns>Returns a collection of file references and status information.</returns>
        public virtual GetReferencesResult GetReferences(SourceFile file, System.Collections.Generic.IDictionary<string, string> properties) =>
                _fileReferenceServiceBaseInternal.GetReferences(file, properties);
        /// <summary>
        /// Overload implemented by the derived service; the dictionary overload above delegates to
        /// the internal implementation.
        /// </summary>
        public abstract GetReferencesResult GetReferences(SourceFile file, JALVIREX.SDK.Common.ProviderPropertyManagerInstance propertyManagerInstance);


        /// <summary>
        /// Updates the references from a file.
        /// </summary>
        /// <param name="file">The file being queried for references.</param>
        /// <param name="references">The references being updated in the file.</param>
        /// <param name="properties">The property values.</param>
        /// <returns>Returns a collection of updated file references and status information.</returns>
        public virtual UpdateReferencesResult UpdateReferences(SourceFile file, FileReferenceIn[] references, System.Collections.Generic.IDictionary<string, string> properties) =>
            _fileReferenceServiceBaseInternal.UpdateReferences(file, references, properties);
        /// <summary>
        /// Overload implemented by the derived service; the dictionary overload above delegates to
        /// the internal implementation.
        /// </summary>
        public abstract UpdateReferencesResult UpdateReferences(SourceFile file, FileReferenceIn[] references, JALVIREX.SDK.Common.ProviderPropertyManagerInstance propertyManagerInstance);

        /// <summary>
        /// Contract implementation of IFileReferenceService interface
        /// </summary>
        JALVIREX.AddIns.Contracts.IGetReferencesResult JALVIREX.AddIns.Contracts.IFileReferenceService.GetReferences(JALVIREX.AddIns.Contracts.ISourceFile file, System.Collections.Generic.IDictionary<string, string> properties)
        {
            var fileConv = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertSourceFileToMaf(file);
            // Contract calls are converted to the view types and routed through the virtual
            // overloads, so overrides also apply to contract callers.
            return GetReferences(fileConv, properties);
        }

        /// <summary>
        /// Contract implementation of IFileReferenceService interface
        /// </summary>
        JALVIREX.AddIns.Contracts.IUpdateReferencesResult JALVIREX.AddIns.Contracts.IFileReferenceService.UpdateReferences(
            JALVIREX.AddIns.Contracts.ISourceFile file, System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IFileReferenceIn> references, System.Collections.Generic.IDictionary<string, string> properties)
        {
            var fileConv = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertSourceFileToMaf(file);
            return UpdateReferences(fileConv, JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertFileReferenceInCollectionToMaf(references), properties);
        }

        /// <summary>
        /// Contract implementation of IFileReferenceService interface
        /// </summary>
        void JALVIREX.AddIns.Contracts.IFileReferenceService.SetProperties(
            System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IProviderProperty> properties, System.Collections.Generic.IEnumerable<string> values)
        {
            var maf = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertProviderPropertiesToMaf(properties);
            // Values are materialized to a list because they must line up by index with the
            // properties.
            SetProperties(maf, values.ToList());
        }

        /// <summary>
        /// Contract implementation of IFileReferenceService interface
        /// </summary>
        void JALVIREX.AddIns.Contracts.IFileReferenceService.UpdateProperties(System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IProviderProperty> properties, System.Collections.Generic.IEnumerable<string> values)
        {
            var maf = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertProviderPropertiesToMaf(properties);
            UpdateProperties(maf, values.ToList());
        }

        /// <summary>
        /// Allows the service to initialize properties for each file.
        /// </summary>
        /// <param name="properties">Bag of properties.</param>
        /// <param name="values">Values in same order as request.</param>
        public virtual void SetProperties(ProviderProperty[] properties,
            System.Collections.Generic.IList<string> values) =>
                _fileReferenceServiceBaseInternal.SetProperties(properties, values);

        public virtual void UpdateProperties(ProviderProperty[] properties, System.Collections.Generic.IList<string> values) =>
            _fileReferenceServiceBaseInternal.UpdateProperties(properties, values);
    }
}
