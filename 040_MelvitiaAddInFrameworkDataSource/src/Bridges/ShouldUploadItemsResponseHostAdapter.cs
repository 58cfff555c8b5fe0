using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ShouldUploadItemsResponseHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ShouldUploadItemsResponse ContractToViewAdapter(ShouldUploadItemsResponse contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ShouldUploadItemsResponse(SkipUploadItemArrayHostAdapter.ContractToViewAdapter(contract.ItemsToSkip));
        }

        public static ShouldUploadItemsResponse ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ShouldUploadItemsResponse view)
        {
            return new ShouldUploadItemsResponse(SkipUploadItemArrayHostAdapter.ViewToContractAdapter(view.ItemsToSkip));
        }
    }
}
