namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class TranslationResponseAddInAdapter
	{
		public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TranslationResponse ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationResponse contract)
		{
			return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TranslationResponse(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.TranslationStatusAddInAdapter.ContractToViewAdapter(contract.Status), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ContractToViewAdapter(contract.LocalPath));
		}
		
		public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationResponse ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TranslationResponse view)
		{
			return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationResponse(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.TranslationStatusAddInAdapter.ViewToContractAdapter(view.Status), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ViewToContractAdapter(view.LocalPath));
		}
	}
}
