namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class CommandStatusHostAdapter
	{
	    internal static HostView.CommandStatus ContractToViewAdapter(ProviderPipeline.CommandStatus contract)
	    {
	        return ((HostView.CommandStatus)(contract));
	    }
	
	    internal static ProviderPipeline.CommandStatus ViewToContractAdapter(HostView.CommandStatus view)
	    {
	        return ((ProviderPipeline.CommandStatus)(view));
	    }
	}
}
