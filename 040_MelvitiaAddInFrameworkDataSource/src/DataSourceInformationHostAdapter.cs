namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class DataSourceInformationHostAdapter
	{
	    public static HostView.DataSourceInformation ContractToViewAdapter(ProviderPipeline.DataSourceInformation contract)
	    {
	        return new HostView.DataSourceInformation(
	            ItemHostAdapter.ContractToViewAdapter(contract.Root), 
	            DataSourceCapabilitiesHostAdapter.ContractToViewAdapter(contract.Capabilities));
	    }
	
	    public static ProviderPipeline.DataSourceInformation ViewToContractAdapter(HostView.DataSourceInformation view)
	    {
	        return new ProviderPipeline.DataSourceInformation(
	            ItemHostAdapter.ViewToContractAdapter(view.Root), 
	            DataSourceCapabilitiesHostAdapter.ViewToContractAdapter(view.Capabilities));
	    }
	}
}
