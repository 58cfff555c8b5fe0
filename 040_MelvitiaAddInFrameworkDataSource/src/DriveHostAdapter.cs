using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class DriveHostAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Drive ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.Drive contract)
        {
            return new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Drive(contract.DisplayName, contract.UserId, global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.PropertyDefinitionArrayHostAdapter.ContractToViewAdapter(contract.AvailableProperties), global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.PropertyDefinitionArrayHostAdapter.ContractToViewAdapter(contract.DefaultActiveProperties), global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.PropertyDefinitionArrayHostAdapter.ContractToViewAdapter(contract.TooltipProperties), global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.PropertyDefinitionArrayHostAdapter.ContractToViewAdapter(contract.DetailsPanelProperties), global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ContractToViewAdapter(contract.Settings), global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExternalMappingArrayHostAdapter.ContractToViewAdapter(contract.WorkspaceExternalMappings), global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExternalMappingArrayHostAdapter.ContractToViewAdapter(contract.WorkspaceProviderMappings), contract.Hidden, global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FolderPathHostAdapter.ContractToViewAdapter(contract.WorkspaceLocation), contract.RootId);
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.Drive ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Drive view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.Drive(view.DisplayName, view.UserId, global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.PropertyDefinitionArrayHostAdapter.ViewToContractAdapter(view.AvailableProperties), global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.PropertyDefinitionArrayHostAdapter.ViewToContractAdapter(view.DefaultActiveProperties), global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.PropertyDefinitionArrayHostAdapter.ViewToContractAdapter(view.TooltipProperties), global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.PropertyDefinitionArrayHostAdapter.ViewToContractAdapter(view.DetailsPanelProperties), global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(view.Settings), global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExternalMappingArrayHostAdapter.ViewToContractAdapter(view.WorkspaceExternalMappings), global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExternalMappingArrayHostAdapter.ViewToContractAdapter(view.WorkspaceProviderMappings), view.Hidden, global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FolderPathHostAdapter.ViewToContractAdapter(view.WorkspaceLocation), view.RootId);
        }
    }
}
