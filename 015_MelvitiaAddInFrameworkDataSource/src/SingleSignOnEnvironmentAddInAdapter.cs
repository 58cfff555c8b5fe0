namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class SingleSignOnEnvironmentAddInAdapter
	{
		internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.SingleSignOnEnvironment ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.SingleSignOnEnvironment contract)
		{
			return ((Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.SingleSignOnEnvironment)(contract));
		}
		
		internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.SingleSignOnEnvironment ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.SingleSignOnEnvironment view)
		{
			return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.SingleSignOnEnvironment)(view));
		}
	}
}
