namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class DataSourceCapabilitiesArrayHostAdapter
	{
	    public static HostView.DataSourceCapabilities[] ContractToViewAdapter(ProviderPipeline.DataSourceCapabilities[] contract)
	    {
	        if(contract == null)
	        {
	            return null;
	        }
	        HostView.DataSourceCapabilities[] view = new HostView.DataSourceCapabilities[contract.Length];
	        for (int i = 0; i < contract.Length; i++)
	        {
	            view[i] = DataSourceCapabilitiesHostAdapter.ContractToViewAdapter(contract[i]);
	        }
	        return view;
	    }
	
	    public static ProviderPipeline.DataSourceCapabilities[] ViewToContractAdapter(HostView.DataSourceCapabilities[] view)
	    {
	        if(view == null)
	        {
	            return null;
	        }
	        ProviderPipeline.DataSourceCapabilities[] contract = new ProviderPipeline.DataSourceCapabilities[view.Length];
	        for (int i = 0; i < view.Length; i++)
	        {
	            contract[i] = DataSourceCapabilitiesHostAdapter.ViewToContractAdapter(view[i]);
	        }
	        return contract;
	    }
	}
}
