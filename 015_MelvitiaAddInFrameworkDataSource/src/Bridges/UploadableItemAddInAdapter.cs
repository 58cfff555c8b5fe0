using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges {
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class UploadableItemAddInAdapter {
		static public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadableItem ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadableItem contract) {
			return new global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadableItem(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(contract.SourceItem), contract.DestinationRelativePath, global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(contract.DestinationItem));
		}
		
		static public global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadableItem ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadableItem view) {
			return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadableItem(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(view.SourceItem), view.DestinationRelativePath, global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(view.DestinationItem));
		}
	}
}
