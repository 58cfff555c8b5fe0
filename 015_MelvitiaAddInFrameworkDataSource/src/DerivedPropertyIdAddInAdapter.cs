using System.CodeDom.Compiler;
using Contracts = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class DerivedPropertyIdAddInAdapter
    {
        public static DerivedPropertyId ContractToViewAdapter(Contracts.DerivedPropertyId contract)
        {
            return new DerivedPropertyId(contract.Id);
        }

        public static Contracts.DerivedPropertyId ViewToContractAdapter(DerivedPropertyId view)
        {
            return new Contracts.DerivedPropertyId(view.Id);
        }
    }

    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class DerivedPropertyIdArrayAddInAdapter
    {
        public static DerivedPropertyId[] ContractToViewAdapter(Contracts.DerivedPropertyId[] contract)
        {
            if(contract == null)
            {
                return null;
            }
            var result = new DerivedPropertyId[contract.Length];
            for(var i = 0; i < contract.Length; i++)
                result[i] = DerivedPropertyIdAddInAdapter.ContractToViewAdapter(contract[i]);
            return result;
        }
        public static Contracts.DerivedPropertyId[] ViewToContractAdapter(DerivedPropertyId[] view)
        {
            if(view == null)
            {
                return null;
            }
            var result = new Contracts.DerivedPropertyId[view.Length];
            for(var i = 0; i < view.Length; i++)
                result[i] = DerivedPropertyIdAddInAdapter.ViewToContractAdapter(view[i]);
            return result;
        }
    }
}
