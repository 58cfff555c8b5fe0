using System.CodeDom.Compiler;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IIconViewToContractHostAdapter : ContractBase, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.Icon.IIconContract, System.AddIn.Contract.IContract
    {
        
        private Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IIcon _view;
        
        public IIconViewToContractHostAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IIcon view)
        {
            this._view = view;
        }
        
        public byte[] Content
        {
            get
            {
                return this._view.Content;
            }
        }
        
        public Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile File
        {
            get
            {
                return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IconFileHostAdapter.ViewToContractAdapter(this._view.File);
            }
        }
        
        internal Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IIcon GetSourceView()
        {
            return this._view;
        }
    }
}
