namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class CommandTypeHostAdapter
	{
	    internal static HostView.CommandType ContractToViewAdapter(ProviderPipeline.CommandType contract)
	    {
	        return ((HostView.CommandType)(contract));
	    }
	
	    internal static ProviderPipeline.CommandType ViewToContractAdapter(HostView.CommandType view)
	    {
	        return ((ProviderPipeline.CommandType)(view));
	    }
	}
}
