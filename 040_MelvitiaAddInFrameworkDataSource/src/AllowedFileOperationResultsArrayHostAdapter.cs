namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class AllowedFileOperationResultsArrayHostAdapter
	{
	    public static HostView.AllowedFileOperationResults[] ContractToViewAdapter(ProviderPipeline.AllowedFileOperationResults[] contract)
	    {
	        if(contract == null)
	        {
	            return null;
	        }
	        HostView.AllowedFileOperationResults[] view = new HostView.AllowedFileOperationResults[contract.Length];
	        for (int i = 0; i < contract.Length; i++)
	        {
	            view[i] = AllowedFileOperationResultsHostAdapter.ContractToViewAdapter(contract[i]);
	        }
	        return view;
	    }
	
	    public static ProviderPipeline.AllowedFileOperationResults[] ViewToContractAdapter(HostView.AllowedFileOperationResults[] view)
	    {
	        if(view == null)
	        {
	            return null;
	        }
	        ProviderPipeline.AllowedFileOperationResults[] contract = new ProviderPipeline.AllowedFileOperationResults[view.Length];
	        for (int i = 0; i < view.Length; i++)
	        {
	            contract[i] = AllowedFileOperationResultsHostAdapter.ViewToContractAdapter(view[i]);
	        }
	        return contract;
	    }
	}
}
