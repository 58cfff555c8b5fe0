namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	using System.AddIn.Contract;
	using System.AddIn.Pipeline;
	using System.CodeDom.Compiler;
	
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class AllowedFileOperationResultsAddInAdapter
	{
		
		public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.AllowedFileOperationResults ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.AllowedFileOperationResults contract)
		{
			return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.AllowedFileOperationResults(FileOperationsAddInAdapter.ContractToViewAdapter(contract.AcceptedOperation), contract.ReasonForDenial);
		}

		public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.AllowedFileOperationResults ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.AllowedFileOperationResults view)
		{
			return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.AllowedFileOperationResults(FileOperationsAddInAdapter.ViewToContractAdapter(view.AcceptedOperation), view.ReasonForDenial);
		}
	}
}
