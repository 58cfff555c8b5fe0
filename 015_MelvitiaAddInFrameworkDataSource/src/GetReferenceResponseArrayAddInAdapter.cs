using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class GetReferenceResponseArrayAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceResponse[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse[] contract)
        {
            if (contract == null) { return null; }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceResponse[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceResponse[contract.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = GetReferenceResponseAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return result;
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceResponse[] view)
        {
            if (view == null) { return null; }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse[view.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = GetReferenceResponseAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return result;
        }
    }
}
