namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class CommandArrayHostAdapter
	{
	    public static HostView.Command[] ContractToViewAdapter(ProviderPipeline.Command[] contract)
	    {
	        if(contract == null)
	        {
	            return null;
	        }
	        HostView.Command[] view = new HostView.Command[contract.Length];
	        for (int i = 0; i < contract.Length; i++)
	        {
	            view[i] = CommandHostAdapter.ContractToViewAdapter(contract[i]);
	        }
	        return view;
	    }
	
	    public static ProviderPipeline.Command[] ViewToContractAdapter(HostView.Command[] view)
	    {
	        if(view == null)
	        {
	            return null;
	        }
	        ProviderPipeline.Command[] contract = new ProviderPipeline.Command[view.Length];
	        for (int i = 0; i < view.Length; i++)
	        {
	            contract[i] = CommandHostAdapter.ViewToContractAdapter(view[i]);
	        }
	        return contract;
	    }
	}
}
