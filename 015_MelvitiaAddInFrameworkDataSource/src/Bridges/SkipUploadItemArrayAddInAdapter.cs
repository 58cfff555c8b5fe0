using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges {
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class SkipUploadItemArrayAddInAdapter {
		static public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.SkipUploadItem[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.SkipUploadItem[] contract) {
			if((contract == null)) {
				return default(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.SkipUploadItem[]);
			}
			global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.SkipUploadItem[] view = new global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.SkipUploadItem[contract.Length];
			for(int i = 0; (i < contract.Length); i = (i + 1)) {
				view[i] = global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges.SkipUploadItemAddInAdapter.ContractToViewAdapter(contract[i]);
			}
			return view;
		}
		
		static public global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.SkipUploadItem[] ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.SkipUploadItem[] view) {
			if((view == null)) {
				return default(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.SkipUploadItem[]);
			}
			global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.SkipUploadItem[] contract = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.SkipUploadItem[view.Length];
			for(int i = 0; (i < view.Length); i = (i + 1)) {
				contract[i] = global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges.SkipUploadItemAddInAdapter.ViewToContractAdapter(view[i]);
			}
			return contract;
		}
	}
}
