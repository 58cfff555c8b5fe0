namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class SingleSignOnEnvironmentArrayAddInAdapter
	{
		public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.SingleSignOnEnvironment[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.SingleSignOnEnvironment[] contract)
		{
			if ((contract == null))
			{
				return null;
			}
			Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.SingleSignOnEnvironment[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.SingleSignOnEnvironment[contract.Length];
			for (int i = 0; (i < contract.Length); i = (i + 1))
			{
				result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.SingleSignOnEnvironmentAddInAdapter.ContractToViewAdapter(contract[i]);
			}
			return result;
		}
		
		public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.SingleSignOnEnvironment[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.SingleSignOnEnvironment[] view)
		{
			if ((view == null))
			{
				return null;
			}
			Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.SingleSignOnEnvironment[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.SingleSignOnEnvironment[view.Length];
			for (int i = 0; (i < view.Length); i = (i + 1))
			{
				result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.SingleSignOnEnvironmentAddInAdapter.ViewToContractAdapter(view[i]);
			}
			return result;
		}
	}
}
