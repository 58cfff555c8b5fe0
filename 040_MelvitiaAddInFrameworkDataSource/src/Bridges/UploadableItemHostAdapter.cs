using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class UploadableItemHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadableItem ContractToViewAdapter(UploadableItem contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadableItem(ItemHostAdapter.ContractToViewAdapter(contract.SourceItem), contract.DestinationRelativePath, ItemHostAdapter.ContractToViewAdapter(contract.DestinationItem));
        }

        public static UploadableItem ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadableItem view)
        {
            return new UploadableItem(ItemHostAdapter.ViewToContractAdapter(view.SourceItem), view.DestinationRelativePath, ItemHostAdapter.ViewToContractAdapter(view.DestinationItem));
        }
    }
}
