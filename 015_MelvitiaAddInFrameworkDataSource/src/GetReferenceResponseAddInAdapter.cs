using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class GetReferenceResponseAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceResponse ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceResponse(ItemArrayAddInAdapter.ContractToViewAdapter(contract.Items), ReferenceArrayAddInAdapter.ContractToViewAdapter(contract.References), MissingReferenceArrayAddInAdapter.ContractToViewAdapter(contract.MissingReferences), GetReferenceErrorArrayAddInAdapter.ContractToViewAdapter(contract.ReferenceErrors), ItemArrayAddInAdapter.ContractToViewAdapter(contract.ItemsAlreadyInTargetWorkspace));
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceResponse view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse(ItemArrayAddInAdapter.ViewToContractAdapter(view.Items), ReferenceArrayAddInAdapter.ViewToContractAdapter(view.References), MissingReferenceArrayAddInAdapter.ViewToContractAdapter(view.MissingReferences), GetReferenceErrorArrayAddInAdapter.ViewToContractAdapter(view.ReferenceErrors), ItemArrayAddInAdapter.ViewToContractAdapter(view.ItemsAlreadyInTargetWorkspace));
        }
    }
}
