using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Providers.MAF
{
    public sealed partial class FileOperationProviderTypesFactory
    {
        /// <summary>
        /// A reference service configuration holding the given settings as they are.
        /// </summary>
        IFileReferenceServiceConfiguration IAddInFactory.CreateFileReferenceServiceConfiguration(IStringsCfg filteredExtensions, IEnabledStatusCfg enabledStatusCfg,
            IBoolCfg cacheEnabledCfg, IBoolCfg threadSafeCfg, IStringsCfg supportedExtentionsCfg, IStringsCfg unsupportedExtensionsCfg,
            IIntegerCfg priorityCfg, IEnumerable<IProviderProperty> providerProperties)
            => new FileReferenceServiceConfigurationValues(filteredExtensions, enabledStatusCfg, cacheEnabledCfg, threadSafeCfg,
                supportedExtentionsCfg, unsupportedExtensionsCfg, priorityCfg, providerProperties);
    }
}
