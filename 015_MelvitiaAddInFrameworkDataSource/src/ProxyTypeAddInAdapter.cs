namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class ProxyTypeAddInAdapter
	{
		internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ProxyType ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxyType contract)
		{
			return ((Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ProxyType)(contract));
		}
		
		internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxyType ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ProxyType view)
		{
			return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxyType)(view));
		}
	}
}
