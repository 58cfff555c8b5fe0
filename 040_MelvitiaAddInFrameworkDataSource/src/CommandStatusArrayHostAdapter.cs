namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class CommandStatusArrayHostAdapter
	{
	    public static HostView.CommandStatus[] ContractToViewAdapter(ProviderPipeline.CommandStatus[] contract)
	    {
	        if(contract == null)
	        {
	            return null;
	        }
	        HostView.CommandStatus[] view = new HostView.CommandStatus[contract.Length];
	        for (int i = 0; i < contract.Length; i++)
	        {
	            view[i] = CommandStatusHostAdapter.ContractToViewAdapter(contract[i]);
	        }
	        return view;
	    }
	
	    public static ProviderPipeline.CommandStatus[] ViewToContractAdapter(HostView.CommandStatus[] view)
	    {
	        if(view == null)
	        {
	            return null;
	        }
	        ProviderPipeline.CommandStatus[] contract = new ProviderPipeline.CommandStatus[view.Length];
	        for (int i = 0; i < view.Length; i++)
	        {
	            contract[i] = CommandStatusHostAdapter.ViewToContractAdapter(view[i]);
	        }
	        return contract;
	    }
	}
}
