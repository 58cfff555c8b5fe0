namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class CommandResultHostAdapter
	{
	    public static HostView.CommandResult ContractToViewAdapter(ProviderPipeline.CommandResult contract)
	    {
	        return new HostView.CommandResult(
	            ItemArrayHostAdapter.ContractToViewAdapter(contract.Created), 
	            ItemArrayHostAdapter.ContractToViewAdapter(contract.Updated), 
	            ItemArrayHostAdapter.ContractToViewAdapter(contract.Deleted), 
	            CommandStatusHostAdapter.ContractToViewAdapter(contract.Status), 
	            contract.FullReload);
	    }
	
	    public static ProviderPipeline.CommandResult ViewToContractAdapter(HostView.CommandResult view)
	    {
	        return new ProviderPipeline.CommandResult(
	            ItemArrayHostAdapter.ViewToContractAdapter(view.Created), 
	            ItemArrayHostAdapter.ViewToContractAdapter(view.Updated), 
	            ItemArrayHostAdapter.ViewToContractAdapter(view.Deleted), 
	            CommandStatusHostAdapter.ViewToContractAdapter(view.Status), 
	            view.FullReload);
	    }
	}
}
