namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class PropertyDefinitionArrayAddInAdapter
	{
		public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyDefinition[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.PropertyDefinitionContract[] contract)
		{
			if ((contract == null))
			{
				return null;
			}
			Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyDefinition[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyDefinition[contract.Length];
			for (int i = 0; (i < contract.Length); i = (i + 1))
			{
				result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.PropertyDefinitionAddInAdapter.ContractToViewAdapter(contract[i]);
			}
			return result;
		}
		
		public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.PropertyDefinitionContract[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyDefinition[] view)
		{
			if ((view == null))
			{
				return null;
			}
			Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.PropertyDefinitionContract[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.PropertyDefinitionContract[view.Length];
			for (int i = 0; (i < view.Length); i = (i + 1))
			{
				result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.PropertyDefinitionAddInAdapter.ViewToContractAdapter(view[i]);
			}
			return result;
		}
	}
}
