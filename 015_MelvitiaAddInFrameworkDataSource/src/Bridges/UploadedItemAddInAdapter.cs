using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges {
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class UploadedItemAddInAdapter {
		static public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadedItem ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem contract) {
			return new global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadedItem(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(contract.SourceItem), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(contract.DestinationItem), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ContractToViewAdapter(contract.Properties), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ContractToViewAdapter(contract.FilePath));
		}
		
		static public global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadedItem view) {
			return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(view.SourceItem), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(view.DestinationItem), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ViewToContractAdapter(view.Properties), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ViewToContractAdapter(view.FilePath));
		}
	}
}
