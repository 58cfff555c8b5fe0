/*
 * Adapts a contract custom configuration for a file property service so that it can be used
 * through either interface. Reads of the block property setting convert to the MAF type, and
 * writes always store into the wrapped object. The file path passes straight through.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion
{
    using Contracts = JALVIREX.AddIns.Contracts;

    // Wraps the Contract IFilePropertyServiceCustomConfiguration to expose the MAF-typed interface
    internal sealed class FilePropertyServiceCustomConfigurationWrapper :
        IFilePropertyServiceCustomConfiguration,
        Contracts.IFilePropertyServiceCustomConfiguration
    {
        private readonly Contracts.IFilePropertyServiceCustomConfiguration _configuration;

        public FilePropertyServiceCustomConfigurationWrapper(Contracts.IFilePropertyServiceCustomConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// The setter casts a MAF value to the contract interface, so the object assigned must also
        /// implement that interface or an InvalidCastException is thrown.
        /// </summary>
        public BlockPropertyCfg BlockPropertyConfiguration
        {
            get { return _configuration.BlockPropertyConfiguration.ConvertBlockPropertyCfgToMaf(); }
            set { _configuration.BlockPropertyConfiguration = (Contracts.IBlockPropertyCfg)value; }
        }

        public string ProviderCustomConfigurationFilePath => _configuration.ProviderCustomConfigurationFilePath;

        #region IFilePropertyServiceCustomConfiguration explicit implementation

        Contracts.IBlockPropertyCfg Contracts.IFilePropertyServiceCustomConfiguration.BlockPropertyConfiguration
        {
            // Reads through the public getter, so the value is converted to the MAF type and then
            // cast back; the cast succeeds only if the converted object implements the contract
            // interface.
            get { return (Contracts.IBlockPropertyCfg)BlockPropertyConfiguration; }
            set { _configuration.BlockPropertyConfiguration = value; }
        }

        #endregion
    }
}
