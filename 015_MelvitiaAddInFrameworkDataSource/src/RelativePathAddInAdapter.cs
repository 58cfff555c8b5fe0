namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class RelativePathAddInAdapter
	{
		public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath contract)
		{
			return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath(contract.Value);
		}
		
		public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath view)
		{
			return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath(view.Value);
		}
	}
}
