using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class UploadableItemArrayHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadableItem[] ContractToViewAdapter(UploadableItem[] contract)
        {
            if (contract == null)
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadableItem[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadableItem[contract.Length];
            for (int i1 = 0; (i1 < contract.Length); i1 = (i1 + 1))
            {
                view[i1] = UploadableItemHostAdapter.ContractToViewAdapter(contract[i1]);
            }
            return view;
        }

        public static UploadableItem[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadableItem[] view)
        {
            if (view == null)
            {
                return null;
            }
            UploadableItem[] contract = new UploadableItem[view.Length];
            for (int i1 = 0; (i1 < view.Length); i1 = (i1 + 1))
            {
                contract[i1] = UploadableItemHostAdapter.ViewToContractAdapter(view[i1]);
            }
            return contract;
        }
    }
}
