namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using ProviderPipeline = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using ProviderPipelineFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using HostView = HostViews.V1500;
		using System.AddIn;
		using System.AddIn.Contract;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
	public class DataSourceCapabilitiesHostAdapter
	{
	    public static HostView.DataSourceCapabilities ContractToViewAdapter(ProviderPipeline.DataSourceCapabilities contract)
	    {
	        return new HostView.DataSourceCapabilities(
	            contract.References, 
	            contract.UsePathBasedReferences, 
	            contract.Upload, 
	            contract.Download, 
	            contract.Delete, 
	            contract.Thumbnails, 
	            contract.SignIn, 
	            contract.SignOut, 
	            contract.UsesSingleSignOn, 
	            contract.Locking);
	    }
	
	    public static ProviderPipeline.DataSourceCapabilities ViewToContractAdapter(HostView.DataSourceCapabilities view)
	    {
	        return new ProviderPipeline.DataSourceCapabilities(
	            view.References, 
	            view.UsePathBasedReferences, 
	            view.Upload, 
	            view.Download, 
	            view.Delete, 
	            view.Thumbnails, 
	            view.SignIn, 
	            view.SignOut, 
	            view.UsesSingleSignOn, 
	            view.Locking);
	    }
	}
}
