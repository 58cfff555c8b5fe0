using System.CodeDom.Compiler;
using Contracts = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FactoryCapabilitiesAddInAdapter
    {
        public static FactoryCapabilities ContractToViewAdapter(Contracts.FactoryCapabilities contract)
        {
            return new FactoryCapabilities(contract.AppearInConnectToMenu, contract.UseCustomTrayMenus, contract.UsesSingleSignOn, contract.SupportsFixedDrives);
        }

        public static Contracts.FactoryCapabilities ViewToContractAdapter(FactoryCapabilities view)
        {
            return new Contracts.FactoryCapabilities(view.AppearInConnectToMenu, view.UseCustomTrayMenus, view.UsesSingleSignOn, view.SupportsFixedDrives);
        }
    }

    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FactoryCapabilitiesArrayAddInAdapter
    {
        public static FactoryCapabilities[] ContractToViewAdapter(Contracts.FactoryCapabilities[] contract)
        {
            if(contract == null)
            {
                return null;
            }
            var result = new FactoryCapabilities[contract.Length];
            for(var i = 0; i < contract.Length; i++)
                result[i] = FactoryCapabilitiesAddInAdapter.ContractToViewAdapter(contract[i]);
            return result;
        }
        public static Contracts.FactoryCapabilities[] ViewToContractAdapter(FactoryCapabilities[] view)
        {
            if(view == null)
            {
                return null;
            }
            var result = new Contracts.FactoryCapabilities[view.Length];
            for(var i = 0; i < view.Length; i++)
                result[i] = FactoryCapabilitiesAddInAdapter.ViewToContractAdapter(view[i]);
            return result;
        }
    }
}
