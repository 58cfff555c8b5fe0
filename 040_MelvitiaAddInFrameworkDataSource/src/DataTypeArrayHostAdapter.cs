namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class DataTypeArrayHostAdapter
	{
	    public static HostView.DataType[] ContractToViewAdapter(ProviderPipelineFactory.DataType[] contract)
	    {
	        if(contract == null)
	        {
	            return null;
	        }
	        HostView.DataType[] view = new HostView.DataType[contract.Length];
	        for (int i = 0; i < contract.Length; i++)
	        {
	            view[i] = DataTypeHostAdapter.ContractToViewAdapter(contract[i]);
	        }
	        return view;
	    }
	
	    public static ProviderPipelineFactory.DataType[] ViewToContractAdapter(HostView.DataType[] view)
	    {
	        if(view == null)
	        {
	            return null;
	        }
	        ProviderPipelineFactory.DataType[] contract = new ProviderPipelineFactory.DataType[view.Length];
	        for (int i = 0; i < view.Length; i++)
	        {
	            contract[i] = DataTypeHostAdapter.ViewToContractAdapter(view[i]);
	        }
	        return contract;
	    }
	}
}
