namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class PropertyValueArrayAddInAdapter
	{
		public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyValue[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.PropertyValue[] contract)
		{
			if ((contract == null))
			{
				return null;
			}
			Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyValue[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyValue[contract.Length];
			for (int i = 0; (i < contract.Length); i = (i + 1))
			{
				result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.PropertyValueAddInAdapter.ContractToViewAdapter(contract[i]);
			}
			return result;
		}
		
		public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.PropertyValue[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyValue[] view)
		{
			if ((view == null))
			{
				return null;
			}
			Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.PropertyValue[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.PropertyValue[view.Length];
			for (int i = 0; (i < view.Length); i = (i + 1))
			{
				result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.PropertyValueAddInAdapter.ViewToContractAdapter(view[i]);
			}
			return result;
		}
	}
}
