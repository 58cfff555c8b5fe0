namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class CommandContextHostAdapter
	{
	    public static HostView.CommandContext ContractToViewAdapter(ProviderPipeline.CommandContext contract)
	    {
	        return new HostView.CommandContext(
	            ItemArrayHostAdapter.ContractToViewAdapter(contract.Items), 
	            ItemHostAdapter.ContractToViewAdapter(contract.Container), 
	            contract.ParentHwnd);
	    }
	
	    public static ProviderPipeline.CommandContext ViewToContractAdapter(HostView.CommandContext view)
	    {
	        return new ProviderPipeline.CommandContext(
	            ItemArrayHostAdapter.ViewToContractAdapter(view.Items), 
	            ItemHostAdapter.ViewToContractAdapter(view.Container), 
	            view.ParentHwnd);
	    }
	}
}
