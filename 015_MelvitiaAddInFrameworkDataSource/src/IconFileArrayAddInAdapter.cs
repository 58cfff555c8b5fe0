using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IconFileArrayAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IconFile[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile[] contract)
        {
            if (contract == null) { return null; }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IconFile[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IconFile[contract.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = IconFileAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return result;
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IconFile[] view)
        {
            if (view == null) { return null; }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile[view.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = IconFileAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return result;
        }
    }
}
