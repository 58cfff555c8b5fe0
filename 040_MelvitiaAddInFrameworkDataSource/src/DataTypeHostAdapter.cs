namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class DataTypeHostAdapter
	{
	    internal static HostView.DataType ContractToViewAdapter(ProviderPipelineFactory.DataType contract)
	    {
	        return ((HostView.DataType)(contract));
	    }
	
	    internal static ProviderPipelineFactory.DataType ViewToContractAdapter(HostView.DataType view)
	    {
	        return ((ProviderPipelineFactory.DataType)(view));
	    }
	}
}
