using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ShouldUploadItemsResponseArrayHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ShouldUploadItemsResponse[] ContractToViewAdapter(ShouldUploadItemsResponse[] contract)
        {
            if (contract == null)
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ShouldUploadItemsResponse[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ShouldUploadItemsResponse[contract.Length];
            for (int i1 = 0; (i1 < contract.Length); i1 = (i1 + 1))
            {
                view[i1] = ShouldUploadItemsResponseHostAdapter.ContractToViewAdapter(contract[i1]);
            }
            return view;
        }

        public static ShouldUploadItemsResponse[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ShouldUploadItemsResponse[] view)
        {
            if (view == null)
            {
                return null;
            }
            ShouldUploadItemsResponse[] contract = new ShouldUploadItemsResponse[view.Length];
            for (int i1 = 0; (i1 < view.Length); i1 = (i1 + 1))
            {
                contract[i1] = ShouldUploadItemsResponseHostAdapter.ViewToContractAdapter(view[i1]);
            }
            return contract;
        }
    }
}
