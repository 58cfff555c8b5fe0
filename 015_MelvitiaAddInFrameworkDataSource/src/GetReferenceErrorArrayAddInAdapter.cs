using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class GetReferenceErrorArrayAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceError[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceError[] contract)
        {
            if (contract == null) { return null; }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceError[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceError[contract.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = GetReferenceErrorAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return result;
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceError[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceError[] view)
        {
            if (view == null) { return null; }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceError[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceError[view.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = GetReferenceErrorAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return result;
        }
    }
}
