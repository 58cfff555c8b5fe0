using System.Linq;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils
{
    /// <summary>
    /// Where a provider keeps its custom property configuration, with the block property settings that go with it.
    /// </summary>
    public sealed class FilePropertyServiceCustomConfiguration : FileProperties.IFilePropertyServiceCustomConfiguration
    {
        public FilePropertyServiceCustomConfiguration(string configFileLocation)
            : this(configFileLocation, new BlockPropertyCfg(false, null))
        {
        }

        public FilePropertyServiceCustomConfiguration(string configFileLocation, BlockPropertyCfg blockPropertyCfg)
        {
            ProviderCustomConfigurationFilePath = configFileLocation;
            BlockPropertyConfiguration = blockPropertyCfg;
        }

        public BlockPropertyCfg BlockPropertyConfiguration { get; set; }

        public string ProviderCustomConfigurationFilePath { get; }

        IBlockPropertyCfg JALVIREX.AddIns.Contracts.IFilePropertyServiceCustomConfiguration.BlockPropertyConfiguration
        {
            get => BlockPropertyConfiguration;
            set => BlockPropertyConfiguration = value is BlockPropertyCfg cfg ? cfg : new BlockPropertyCfg(value.SupportsBlockProperty, value.BlockFilterNames?.ToList());
        }
    }
}
