using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FolderPathArrayAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderPath[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath[] contract)
        {
            if (contract == null) { return null; }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderPath[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderPath[contract.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = FolderPathAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return result;
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderPath[] view)
        {
            if (view == null) { return null; }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath[view.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = FolderPathAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return result;
        }
    }
}
