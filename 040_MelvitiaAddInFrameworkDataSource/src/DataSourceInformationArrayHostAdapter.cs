namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class DataSourceInformationArrayHostAdapter
	{
	    public static HostView.DataSourceInformation[] ContractToViewAdapter(ProviderPipeline.DataSourceInformation[] contract)
	    {
	        if(contract == null)
	        {
	            return null;
	        }
	        HostView.DataSourceInformation[] view = new HostView.DataSourceInformation[contract.Length];
	        for (int i = 0; i < contract.Length; i++)
	        {
	            view[i] = DataSourceInformationHostAdapter.ContractToViewAdapter(contract[i]);
	        }
	        return view;
	    }
	
	    public static ProviderPipeline.DataSourceInformation[] ViewToContractAdapter(HostView.DataSourceInformation[] view)
	    {
	        if(view == null)
	        {
	            return null;
	        }
	        ProviderPipeline.DataSourceInformation[] contract = new ProviderPipeline.DataSourceInformation[view.Length];
	        for (int i = 0; i < view.Length; i++)
	        {
	            contract[i] = DataSourceInformationHostAdapter.ViewToContractAdapter(view[i]);
	        }
	        return contract;
	    }
	}
}
