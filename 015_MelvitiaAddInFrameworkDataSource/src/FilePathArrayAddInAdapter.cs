using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FilePathArrayAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath[] contract)
        {
            if (contract == null) { return null; }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath[contract.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = FilePathAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return result;
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath[] view)
        {
            if (view == null) { return null; }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath[view.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = FilePathAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return result;
        }
    }
}
