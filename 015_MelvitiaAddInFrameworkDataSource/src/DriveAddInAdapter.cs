using System.CodeDom.Compiler;
using Contracts = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class DriveAddInAdapter
    {
        public static Drive ContractToViewAdapter(Contracts.Drive contract)
        {
            return new Drive(contract.DisplayName, contract.UserId, PropertyDefinitionArrayAddInAdapter.ContractToViewAdapter(contract.AvailableProperties), PropertyDefinitionArrayAddInAdapter.ContractToViewAdapter(contract.DefaultActiveProperties), PropertyDefinitionArrayAddInAdapter.ContractToViewAdapter(contract.TooltipProperties), PropertyDefinitionArrayAddInAdapter.ContractToViewAdapter(contract.DetailsPanelProperties), KeyValuePairArrayAddInAdapter.ContractToViewAdapter(contract.Settings), ExternalMappingArrayAddInAdapter.ContractToViewAdapter(contract.WorkspaceExternalMappings), ExternalMappingArrayAddInAdapter.ContractToViewAdapter(contract.WorkspaceProviderMappings), contract.Hidden, FolderPathAddInAdapter.ContractToViewAdapter(contract.WorkspaceLocation), contract.RootId);
        }

        public static Contracts.Drive ViewToContractAdapter(Drive view)
        {
            return new Contracts.Drive(view.DisplayName, view.UserId, PropertyDefinitionArrayAddInAdapter.ViewToContractAdapter(view.AvailableProperties), PropertyDefinitionArrayAddInAdapter.ViewToContractAdapter(view.DefaultActiveProperties), PropertyDefinitionArrayAddInAdapter.ViewToContractAdapter(view.TooltipProperties), PropertyDefinitionArrayAddInAdapter.ViewToContractAdapter(view.DetailsPanelProperties), KeyValuePairArrayAddInAdapter.ViewToContractAdapter(view.Settings), ExternalMappingArrayAddInAdapter.ViewToContractAdapter(view.WorkspaceExternalMappings), ExternalMappingArrayAddInAdapter.ViewToContractAdapter(view.WorkspaceProviderMappings), view.Hidden, FolderPathAddInAdapter.ViewToContractAdapter(view.WorkspaceLocation), view.RootId);
        }
    }

    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class DriveArrayAddInAdapter
    {
        public static Drive[] ContractToViewAdapter(Contracts.Drive[] contract)
        {
            if(contract == null)
            {
                return null;
            }
            var result = new Drive[contract.Length];
            for(var i = 0; i < contract.Length; i++)
                result[i] = DriveAddInAdapter.ContractToViewAdapter(contract[i]);
            return result;
        }
        public static Contracts.Drive[] ViewToContractAdapter(Drive[] view)
        {
            if(view == null)
            {
                return null;
            }
            var result = new Contracts.Drive[view.Length];
            for(var i = 0; i < view.Length; i++)
                result[i] = DriveAddInAdapter.ViewToContractAdapter(view[i]);
            return result;
        }
    }
}
