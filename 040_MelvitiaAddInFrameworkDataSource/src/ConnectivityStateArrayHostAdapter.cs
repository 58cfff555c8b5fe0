namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class ConnectivityStateArrayHostAdapter
	{
	    public static HostView.ConnectivityState[] ContractToViewAdapter(ProviderPipelineFactory.ConnectivityState[] contract)
	    {
	        if(contract == null)
	        {
	            return null;
	        }
	        HostView.ConnectivityState[] view = new HostView.ConnectivityState[contract.Length];
	        for (int i = 0; i < contract.Length; i++)
	        {
	            view[i] = ConnectivityStateHostAdapter.ContractToViewAdapter(contract[i]);
	        }
	        return view;
	    }
	
	    public static ProviderPipelineFactory.ConnectivityState[] ViewToContractAdapter(HostView.ConnectivityState[] view)
	    {
	        if(view == null)
	        {
	            return null;
	        }
	        ProviderPipelineFactory.ConnectivityState[] contract = new ProviderPipelineFactory.ConnectivityState[view.Length];
	        for (int i = 0; i < view.Length; i++)
	        {
	            contract[i] = ConnectivityStateHostAdapter.ViewToContractAdapter(view[i]);
	        }
	        return contract;
	    }
	}
}
