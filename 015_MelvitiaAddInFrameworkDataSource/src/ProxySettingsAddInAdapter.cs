namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class ProxySettingsAddInAdapter
	{
		public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ProxySettings ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxySettings contract)
		{
			return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ProxySettings(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ProxyTypeAddInAdapter.ContractToViewAdapter(contract.ProxyType), contract.Host, contract.Port);
		}
		
		public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxySettings ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ProxySettings view)
		{
			return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxySettings(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ProxyTypeAddInAdapter.ViewToContractAdapter(view.ProxyType), view.Host, view.Port);
		}
	}
}
