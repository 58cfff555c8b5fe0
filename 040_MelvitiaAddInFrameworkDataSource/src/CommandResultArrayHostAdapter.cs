namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class CommandResultArrayHostAdapter
	{
	    public static HostView.CommandResult[] ContractToViewAdapter(ProviderPipeline.CommandResult[] contract)
	    {
	        if(contract == null)
	        {
	            return null;
	        }
	        HostView.CommandResult[] view = new HostView.CommandResult[contract.Length];
	        for (int i = 0; i < contract.Length; i++)
	        {
	            view[i] = CommandResultHostAdapter.ContractToViewAdapter(contract[i]);
	        }
	        return view;
	    }
	
	    public static ProviderPipeline.CommandResult[] ViewToContractAdapter(HostView.CommandResult[] view)
	    {
	        if(view == null)
	        {
	            return null;
	        }
	        ProviderPipeline.CommandResult[] contract = new ProviderPipeline.CommandResult[view.Length];
	        for (int i = 0; i < view.Length; i++)
	        {
	            contract[i] = CommandResultHostAdapter.ViewToContractAdapter(view[i]);
	        }
	        return contract;
	    }
	}
}
