using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class SkipUploadItemHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.SkipUploadItem ContractToViewAdapter(SkipUploadItem contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.SkipUploadItem(ItemHostAdapter.ContractToViewAdapter(contract.SourceItem), ItemHostAdapter.ContractToViewAdapter(contract.DestinationItem));
        }

        public static SkipUploadItem ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.SkipUploadItem view)
        {
            return new SkipUploadItem(ItemHostAdapter.ViewToContractAdapter(view.SourceItem), ItemHostAdapter.ViewToContractAdapter(view.DestinationItem));
        }
    }
}
