using System.CodeDom.Compiler;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IIconContractToViewHostAdapter : Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IIcon
    {
        
        private Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.Icon.IIconContract _contract;
        
        private ContractHandle _handle;
        
        static IIconContractToViewHostAdapter()
        {
        }
        
        public IIconContractToViewHostAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.Icon.IIconContract contract)
        {
            this._contract = contract;
            this._handle = new ContractHandle((System.AddIn.Contract.IContract)contract);
        }
        
        public byte[] Content
        {
            get
            {
                return this._contract.Content;
            }
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IconFile File
        {
            get
            {
                return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IconFileHostAdapter.ContractToViewAdapter(this._contract.File);
            }
        }
        
        internal Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.Icon.IIconContract GetSourceContract()
        {
            return this._contract;
        }
    }
}
