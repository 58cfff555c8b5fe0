namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class ReferenceArrayAddInAdapter
	{
		public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Reference[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Reference[] contract)
		{
			if ((contract == null))
			{
				return null;
			}
			Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Reference[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Reference[contract.Length];
			for (int i = 0; (i < contract.Length); i = (i + 1))
			{
				result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ReferenceAddInAdapter.ContractToViewAdapter(contract[i]);
			}
			return result;
		}
		
		public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Reference[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Reference[] view)
		{
			if ((view == null))
			{
				return null;
			}
			Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Reference[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Reference[view.Length];
			for (int i = 0; (i < view.Length); i = (i + 1))
			{
				result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ReferenceAddInAdapter.ViewToContractAdapter(view[i]);
			}
			return result;
		}
	}
}
