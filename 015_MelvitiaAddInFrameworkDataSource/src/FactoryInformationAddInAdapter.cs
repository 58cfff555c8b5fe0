using System.CodeDom.Compiler;
using Contracts = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FactoryInformationAddInAdapter
    {
        public static FactoryInformation ContractToViewAdapter(Contracts.FactoryInformation contract)
        {
            return new FactoryInformation(contract.DisplayName, contract.Description, IIconAddInAdapter.ContractToViewAdapter(contract.DefaultIcon), contract.DataSourceType, contract.UniqueId, contract.AssociatedOfflineUniqueId, FactoryCapabilitiesAddInAdapter.ContractToViewAdapter(contract.Capabilities), contract.ConnectorLocation);
        }

        public static Contracts.FactoryInformation ViewToContractAdapter(FactoryInformation view)
        {
            return new Contracts.FactoryInformation(view.DisplayName, view.Description, IIconAddInAdapter.ViewToContractAdapter(view.DefaultIcon), view.DataSourceType, view.UniqueId, view.AssociatedOfflineUniqueId, FactoryCapabilitiesAddInAdapter.ViewToContractAdapter(view.Capabilities), view.ConnectorLocation);
        }
    }

    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FactoryInformationArrayAddInAdapter
    {
        public static FactoryInformation[] ContractToViewAdapter(Contracts.FactoryInformation[] contract)
        {
            if(contract == null)
            {
                return null;
            }
            var result = new FactoryInformation[contract.Length];
            for(var i = 0; i < contract.Length; i++)
                result[i] = FactoryInformationAddInAdapter.ContractToViewAdapter(contract[i]);
            return result;
        }
        public static Contracts.FactoryInformation[] ViewToContractAdapter(FactoryInformation[] view)
        {
            if(view == null)
            {
                return null;
            }
            var result = new Contracts.FactoryInformation[view.Length];
            for(var i = 0; i < view.Length; i++)
                result[i] = FactoryInformationAddInAdapter.ViewToContractAdapter(view[i]);
            return result;
        }
    }
}
