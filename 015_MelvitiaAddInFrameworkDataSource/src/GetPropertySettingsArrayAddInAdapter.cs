using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class GetPropertySettingsArrayAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertySettings[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings[] contract)
        {
            if (contract == null) { return null; }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertySettings[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertySettings[contract.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = GetPropertySettingsAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return result;
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertySettings[] view)
        {
            if (view == null) { return null; }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings[view.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = GetPropertySettingsAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return result;
        }
    }
}
