namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	[System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class RelativePathToRelativePathArrayAddInAdapter
	{
		public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePathToRelativePath[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath[] contract)
		{
			if ((contract == null))
			{
				return null;
			}
			Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePathToRelativePath[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePathToRelativePath[contract.Length];
			for (int i = 0; (i < contract.Length); i = (i + 1))
			{
				result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathToRelativePathAddInAdapter.ContractToViewAdapter(contract[i]);
			}
			return result;
		}
		
		public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePathToRelativePath[] view)
		{
			if ((view == null))
			{
				return null;
			}
			Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath[view.Length];
			for (int i = 0; (i < view.Length); i = (i + 1))
			{
				result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathToRelativePathAddInAdapter.ViewToContractAdapter(view[i]);
			}
			return result;
		}
	}
}
