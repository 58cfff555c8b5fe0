using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FolderRelativePathArrayAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath[] contract)
        {
            if (contract == null) { return null; }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath[contract.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = FolderRelativePathAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return result;
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath[] view)
        {
            if (view == null) { return null; }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath[view.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = FolderRelativePathAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return result;
        }
    }
}
