namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
	using System;
	using System.AddIn.Pipeline;
	using System.CodeDom.Compiler;

	using ContractType = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider;
	using ViewType = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider;

	[GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class IBridgeProviderViewToContractAddInAdapter : ContractBase, ContractType
	{
		private ViewType _view;

		public IBridgeProviderViewToContractAddInAdapter(ViewType view)
		{
			this._view = view;
		}

		public global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation ProviderInformation
		{
			get
			{
				return BridgeProviderInformationAddInAdapter.ViewToContractAdapter(this._view.ProviderInformation);
			}
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] ExecuteMethod(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string method, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] parameters)
		{
			return KeyValuePairArrayAddInAdapter.ViewToContractAdapter(this._view.ExecuteMethod(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), method, KeyValuePairArrayAddInAdapter.ContractToViewAdapter(parameters)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] GetItemsByPaths(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] paths)
		{
			return ItemArrayAddInAdapter.ViewToContractAdapter(this._view.GetItemsByPaths(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), RelativePathArrayAddInAdapter.ContractToViewAdapter(paths)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.VersionInformation GetVersionInformation(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, string localFileName, System.DateTime createDate, System.DateTime originalLastModifiedDate, System.DateTime currentLastModifiedDate, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] propertiesFromDownload)
		{
			return VersionInformationAddInAdapter.ViewToContractAdapter(this._view.GetVersionInformation(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item), localFileName, createDate, originalLastModifiedDate, currentLastModifiedDate, KeyValuePairArrayAddInAdapter.ContractToViewAdapter(propertiesFromDownload)));
		}

		internal ViewType GetSourceView()
		{
			return this._view;
		}
	}
}
