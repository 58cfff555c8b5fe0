namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class CommandContextArrayHostAdapter
	{
	    public static HostView.CommandContext[] ContractToViewAdapter(ProviderPipeline.CommandContext[] contract)
	    {
	        if(contract == null)
	        {
	            return null;
	        }
	        HostView.CommandContext[] view = new HostView.CommandContext[contract.Length];
	        for (int i = 0; i < contract.Length; i++)
	        {
	            view[i] = CommandContextHostAdapter.ContractToViewAdapter(contract[i]);
	        }
	        return view;
	    }
	
	    public static ProviderPipeline.CommandContext[] ViewToContractAdapter(HostView.CommandContext[] view)
	    {
	        if(view == null)
	        {
	            return null;
	        }
	        ProviderPipeline.CommandContext[] contract = new ProviderPipeline.CommandContext[view.Length];
	        for (int i = 0; i < view.Length; i++)
	        {
	            contract[i] = CommandContextHostAdapter.ViewToContractAdapter(view[i]);
	        }
	        return contract;
	    }
	}
}
