namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class RelativePathToRelativePathAddInAdapter
	{
		public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePathToRelativePath ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath contract)
		{
			return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePathToRelativePath(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathAddInAdapter.ContractToViewAdapter(contract.Path1), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathAddInAdapter.ContractToViewAdapter(contract.Path2));
		}
		
		public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePathToRelativePath view)
		{
			return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathAddInAdapter.ViewToContractAdapter(view.Path1), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathAddInAdapter.ViewToContractAdapter(view.Path2));
		}
	}
}
