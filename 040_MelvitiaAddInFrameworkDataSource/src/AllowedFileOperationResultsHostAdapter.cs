namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class AllowedFileOperationResultsHostAdapter
	{
	    public static HostView.AllowedFileOperationResults ContractToViewAdapter(ProviderPipeline.AllowedFileOperationResults contract)
	    {
	        return new HostView.AllowedFileOperationResults(
	            FileOperationsHostAdapter.ContractToViewAdapter(contract.AcceptedOperation), 
	            contract.ReasonForDenial);
	    }
	
	    public static ProviderPipeline.AllowedFileOperationResults ViewToContractAdapter(HostView.AllowedFileOperationResults view)
	    {
	        return new ProviderPipeline.AllowedFileOperationResults(
	            FileOperationsHostAdapter.ViewToContractAdapter(view.AcceptedOperation), 
	            view.ReasonForDenial);
	    }
	}
}
