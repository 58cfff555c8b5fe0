namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class ReferenceAddInAdapter
	{
		public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Reference ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Reference contract)
		{
			return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Reference(contract.ParentItemId, contract.ChildItemId, contract.ReferenceId, contract.HasPathChanged);
		}
		
		public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Reference ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Reference view)
		{
			return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Reference(view.ParentItemId, view.ChildItemId, view.ReferenceId, view.HasPathChanged);
		}
	}
}
