namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class ConnectivityStateHostAdapter
	{
	    internal static HostView.ConnectivityState ContractToViewAdapter(ProviderPipelineFactory.ConnectivityState contract)
	    {
	        return ((HostView.ConnectivityState)(contract));
	    }
	
	    internal static ProviderPipelineFactory.ConnectivityState ViewToContractAdapter(HostView.ConnectivityState view)
	    {
	        return ((ProviderPipelineFactory.ConnectivityState)(view));
	    }
	}
}
