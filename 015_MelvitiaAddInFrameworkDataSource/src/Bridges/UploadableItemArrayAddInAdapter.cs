using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges {
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class UploadableItemArrayAddInAdapter {
		static public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadableItem[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadableItem[] contract) {
			if((contract == null)) {
				return default(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadableItem[]);
			}
			global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadableItem[] view = new global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadableItem[contract.Length];
			for(int i = 0; (i < contract.Length); i = (i + 1)) {
				view[i] = global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges.UploadableItemAddInAdapter.ContractToViewAdapter(contract[i]);
			}
			return view;
		}
		
		static public global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadableItem[] ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadableItem[] view) {
			if((view == null)) {
				return default(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadableItem[]);
			}
			global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadableItem[] contract = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadableItem[view.Length];
			for(int i = 0; (i < view.Length); i = (i + 1)) {
				contract[i] = global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges.UploadableItemAddInAdapter.ViewToContractAdapter(view[i]);
			}
			return contract;
		}
	}
}
