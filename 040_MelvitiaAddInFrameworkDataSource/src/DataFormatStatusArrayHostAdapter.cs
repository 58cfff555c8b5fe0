namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class DataFormatStatusArrayHostAdapter
	{
	    public static HostView.DataFormatStatus[] ContractToViewAdapter(ProviderPipeline.DataFormatStatus[] contract)
	    {
	        if(contract == null)
	        {
	            return null;
	        }
	        HostView.DataFormatStatus[] view = new HostView.DataFormatStatus[contract.Length];
	        for (int i = 0; i < contract.Length; i++)
	        {
	            view[i] = DataFormatStatusHostAdapter.ContractToViewAdapter(contract[i]);
	        }
	        return view;
	    }
	
	    public static ProviderPipeline.DataFormatStatus[] ViewToContractAdapter(HostView.DataFormatStatus[] view)
	    {
	        if(view == null)
	        {
	            return null;
	        }
	        ProviderPipeline.DataFormatStatus[] contract = new ProviderPipeline.DataFormatStatus[view.Length];
	        for (int i = 0; i < view.Length; i++)
	        {
	            contract[i] = DataFormatStatusHostAdapter.ViewToContractAdapter(view[i]);
	        }
	        return contract;
	    }
	}
}
