namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class PropertyValueAddInAdapter
	{
		public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyValue ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.PropertyValue contract)
		{
			return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyValue(contract.ItemId, contract.PropertyDefinitionId, contract.Value, contract.DisplayValue);
		}
		
		public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.PropertyValue ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyValue view)
		{
			return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.PropertyValue(view.ItemId, view.PropertyDefinitionId, view.Value, view.DisplayValue);
		}
	}
}
