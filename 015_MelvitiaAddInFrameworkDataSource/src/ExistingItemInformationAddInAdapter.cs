using System.CodeDom.Compiler;
using Contracts = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ExistingItemInformationAddInAdapter
    {
        public static ExistingItemInformation ContractToViewAdapter(Contracts.ExistingItemInformation contract)
        {
            return new ExistingItemInformation(ItemExistenceAddInAdapter.ContractToViewAdapter(contract.Existence), contract.IdIfExists);
        }

        public static Contracts.ExistingItemInformation ViewToContractAdapter(ExistingItemInformation view)
        {
            return new Contracts.ExistingItemInformation(ItemExistenceAddInAdapter.ViewToContractAdapter(view.Existence), view.IdIfExists);
        }
    }

    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ExistingItemInformationArrayAddInAdapter
    {
        public static ExistingItemInformation[] ContractToViewAdapter(Contracts.ExistingItemInformation[] contract)
        {
            if(contract == null)
            {
                return null;
            }
            var result = new ExistingItemInformation[contract.Length];
            for(var i = 0; i < contract.Length; i++)
                result[i] = ExistingItemInformationAddInAdapter.ContractToViewAdapter(contract[i]);
            return result;
        }
        public static Contracts.ExistingItemInformation[] ViewToContractAdapter(ExistingItemInformation[] view)
        {
            if(view == null)
            {
                return null;
            }
            var result = new Contracts.ExistingItemInformation[view.Length];
            for(var i = 0; i < view.Length; i++)
                result[i] = ExistingItemInformationAddInAdapter.ViewToContractAdapter(view[i]);
            return result;
        }
    }
}
