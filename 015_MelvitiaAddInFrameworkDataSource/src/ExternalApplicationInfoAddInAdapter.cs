using System.CodeDom.Compiler;
using Contracts = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ExternalApplicationInfoAddInAdapter
    {
        public static ExternalApplicationInfo ContractToViewAdapter(Contracts.ExternalApplicationInfo contract)
        {
            return new ExternalApplicationInfo(contract.ExternalApplicationId, contract.ExternalApplicationName, contract.ExternalApplicationAlternativeName, contract.ExternalApplicationVersion, contract.ExternalApplicationBitness);
        }

        public static Contracts.ExternalApplicationInfo ViewToContractAdapter(ExternalApplicationInfo view)
        {
            return new Contracts.ExternalApplicationInfo(view.ExternalApplicationId, view.ExternalApplicationName, view.ExternalApplicationAlternativeName, view.ExternalApplicationVersion, view.ExternalApplicationBitness);
        }
    }

    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ExternalApplicationInfoArrayAddInAdapter
    {
        public static ExternalApplicationInfo[] ContractToViewAdapter(Contracts.ExternalApplicationInfo[] contract)
        {
            if(contract == null)
            {
                return null;
            }
            var result = new ExternalApplicationInfo[contract.Length];
            for(var i = 0; i < contract.Length; i++)
                result[i] = ExternalApplicationInfoAddInAdapter.ContractToViewAdapter(contract[i]);
            return result;
        }
        public static Contracts.ExternalApplicationInfo[] ViewToContractAdapter(ExternalApplicationInfo[] view)
        {
            if(view == null)
            {
                return null;
            }
            var result = new Contracts.ExternalApplicationInfo[view.Length];
            for(var i = 0; i < view.Length; i++)
                result[i] = ExternalApplicationInfoAddInAdapter.ViewToContractAdapter(view[i]);
            return result;
        }
    }
}
