namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class CommandHostAdapter
	{
	    public static HostView.Command ContractToViewAdapter(ProviderPipeline.Command contract)
	    {
	        return new HostView.Command(
	            contract.Id, 
	            contract.DisplayName, 
	            contract.Image, 
	            contract.IsBeginningOfGroup, 
	            contract.IsEnabled, 
	            contract.IsChecked, 
	            contract.CanBeReplayed, 
	            contract.IsDefaultCommand, 
	            CommandTypeHostAdapter.ContractToViewAdapter(contract.CommandType), 
	            CommandArrayHostAdapter.ContractToViewAdapter(contract.ChildCommands));
	    }
	
	    public static ProviderPipeline.Command ViewToContractAdapter(HostView.Command view)
	    {
	        return new ProviderPipeline.Command(
	            view.Id, 
	            view.DisplayName, 
	            view.Image, 
	            view.IsBeginningOfGroup, 
	            view.IsEnabled, 
	            view.IsChecked, 
	            view.CanBeReplayed, 
	            view.IsDefaultCommand, 
	            CommandTypeHostAdapter.ViewToContractAdapter(view.CommandType), 
	            CommandArrayHostAdapter.ViewToContractAdapter(view.ChildCommands));
	    }
	}
}
