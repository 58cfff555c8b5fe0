using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class GetPropertyResponseArrayAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertyResponse[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse[] contract)
        {
            if (contract == null) { return null; }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertyResponse[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertyResponse[contract.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = GetPropertyResponseAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return result;
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertyResponse[] view)
        {
            if (view == null) { return null; }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse[view.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = GetPropertyResponseAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return result;
        }
    }
}
