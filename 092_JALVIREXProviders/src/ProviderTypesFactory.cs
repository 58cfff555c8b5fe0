/*
 * Builds the provider configuration objects behind IProviderTypesFactory. Each method passes its
 * arguments unchanged to the matching concrete constructor and returns a new instance on every
 * call, with no caching. The logger given to the constructor is shared by the three products that
 * take one: the block filter manager and both thumbnail source configurations.
 * ProviderContext.Initialize calls CreateConfigurationService and passes itself as the context
 * argument.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System.Collections.Generic;
using IConfigurationService = JALVIREX.Providers.Contracts.IConfigurationService;

namespace JALVIREX.Providers
{
    public class ProviderTypesFactory : IProviderTypesFactory
    {
        #region Member Variables

        /// <summary>
        /// Supplied by the container. AddProviderForLegacyMAFProvider registers ILogging as the
        /// Logging singleton, so every product here gets that same object.
        /// </summary>
        private readonly ILogging _logging;

        #endregion Member Variables

        #region Constructors

        public ProviderTypesFactory(ILogging logging)
        {
            _logging = logging;
        }

        #endregion Constructors

        #region IProviderTypesFactory Implementation

        /// <summary>
        /// filePath is handed on as given, with no check or normalization here.
        /// </summary>
        public IBlockFilterCfgMgr CreateBlockFilterCfgMgr(string filePath)
        {
            return new BlockFilterCfgMgr(_logging, filePath);
        }

        public IConfigurationService CreateConfigurationService(JALVIREX.AddIns.Contracts.IConfigurationService addInConfigurationService, IProviderContext providerContext)
        {
            return new ConfigurationService(addInConfigurationService, providerContext);
        }

        public ICustomPropertyCfg CreateCustomPropertyCfg(bool supported, string propertySetId, IEnumerable<DataTypeEnum> dataTypes)
        {
            return new CustomPropertyCfg(supported, propertySetId, dataTypes);
        }

        /// <summary>
        /// Every attribute except displayNameSuffix is nullable, so a caller can leave any single
        /// default unset.
        /// </summary>
        public IDefaultFilePropDefAttributes CreateDefaultFilePropDefAttributes(ReadWriteEnum? readWrite, bool? canCreateNew, ClassificationEnum? classification, string displayNameSuffix)
        {
            return new DefaultFilePropDefAttributes(readWrite, canCreateNew, classification, displayNameSuffix);
        }

        public IFilePropDef CreateFilePropDef(string id, DataTypeEnum dataType, ReadWriteEnum readWrite, bool canRemove, bool canCreateNew, string displayName, string displayNameSuffix, ClassificationEnum classification, string globalKey)
        {
            return new FilePropDef(id, dataType, readWrite, canRemove, canCreateNew, displayName, displayNameSuffix, classification, globalKey);
        }

        /// <summary>
        /// The settings arrive as raw strings and are not parsed here. Turning them into values is
        /// left to FileThumbnailSourceCfg, which also receives the logger.
        /// </summary>
        public IFileThumbnailSourceCfg CreateFileThumbnailSourceCfg(string enabled, string optimizedQuality, string maxSize, string allowScaleUp)
        {
            return new FileThumbnailSourceCfg(_logging, enabled, optimizedQuality, maxSize, allowScaleUp);
        }

        public IKnownPropertySetConfiguration CreateKnownPropertySetConfiguration(string propSetId, IEnumerable<DataTypeEnum> supportedDataTypes, IDefaultFilePropDefAttributes defaultAttributes, IEnumerable<IFilePropDef> filePropDefs)
        {
            return new KnownPropertySetConfiguration(propSetId, supportedDataTypes, defaultAttributes, filePropDefs);
        }

        /// <summary>
        /// The parameter IsSupported is capitalized, so callers that use named arguments must spell
        /// it that way.
        /// </summary>
        public IUnknownPropertySetConfiguration CreateUnknownPropertySetConfiguration(IEnumerable<DataTypeEnum> supportedDataTypes, IDefaultFilePropDefAttributes defaultAttributes, bool IsSupported)
        {
            return new UnknownPropertySetConfiguration(supportedDataTypes, defaultAttributes, IsSupported);
        }

        /// <summary>
        /// Unlike the file thumbnail source, this one takes no allowScaleUp setting.
        /// </summary>
        public IWindowsShellThumbnailSourceCfg CreateWindowsShellThumbnailSourceCfg(string enabled, string optimizedQuality, string maxSize)
        {
            return new WindowsShellThumbnailSourceCfg(_logging, enabled, optimizedQuality, maxSize);
        }

        #endregion IProviderTypesFactory Implementation
    }
}
