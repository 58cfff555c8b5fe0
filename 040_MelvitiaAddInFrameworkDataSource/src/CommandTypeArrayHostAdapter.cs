namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class CommandTypeArrayHostAdapter
	{
	    public static HostView.CommandType[] ContractToViewAdapter(ProviderPipeline.CommandType[] contract)
	    {
	        if(contract == null)
	        {
	            return null;
	        }
	        HostView.CommandType[] view = new HostView.CommandType[contract.Length];
	        for (int i = 0; i < contract.Length; i++)
	        {
	            view[i] = CommandTypeHostAdapter.ContractToViewAdapter(contract[i]);
	        }
	        return view;
	    }
	
	    public static ProviderPipeline.CommandType[] ViewToContractAdapter(HostView.CommandType[] view)
	    {
	        if(view == null)
	        {
	            return null;
	        }
	        ProviderPipeline.CommandType[] contract = new ProviderPipeline.CommandType[view.Length];
	        for (int i = 0; i < view.Length; i++)
	        {
	            contract[i] = CommandTypeHostAdapter.ViewToContractAdapter(view[i]);
	        }
	        return contract;
	    }
	}
}
