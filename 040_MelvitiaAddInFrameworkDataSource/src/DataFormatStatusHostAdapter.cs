namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class DataFormatStatusHostAdapter
	{
	    internal static HostView.DataFormatStatus ContractToViewAdapter(ProviderPipeline.DataFormatStatus contract)
	    {
	        return ((HostView.DataFormatStatus)(contract));
	    }
	
	    internal static ProviderPipeline.DataFormatStatus ViewToContractAdapter(HostView.DataFormatStatus view)
	    {
	        return ((ProviderPipeline.DataFormatStatus)(view));
	    }
	}
}
