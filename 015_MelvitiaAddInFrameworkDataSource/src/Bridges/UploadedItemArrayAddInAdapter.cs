using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges {
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class UploadedItemArrayAddInAdapter {
		static public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadedItem[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem[] contract) {
			if((contract == null)) {
				return default(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadedItem[]);
			}
			global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadedItem[] view = new global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadedItem[contract.Length];
			for(int i = 0; (i < contract.Length); i = (i + 1)) {
				view[i] = global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges.UploadedItemAddInAdapter.ContractToViewAdapter(contract[i]);
			}
			return view;
		}
		
		static public global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem[] ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadedItem[] view) {
			if((view == null)) {
				return default(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem[]);
			}
			global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem[] contract = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem[view.Length];
			for(int i = 0; (i < view.Length); i = (i + 1)) {
				contract[i] = global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges.UploadedItemAddInAdapter.ViewToContractAdapter(view[i]);
			}
			return contract;
		}
	}
}
