/*
 * Converts provider initialization information between contract and host view form by rebuilding
 * it through its fifteen-argument constructor. Root path, instance id, instance name, language tag
 * and the oldest-file value go across unchanged. The workspace and temporary folders, core
 * services, the two mapping arrays, the settings and secure settings, proxy settings, connectivity
 * state and single sign-on environment each go through their own host adapter. The two methods
 * list the arguments in the same order and must stay mirrored.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region ProviderInitializationInformationHostAdapter
    /// <summary>Adapts the host view to the contract of the ProviderInitializationInformation</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ProviderInitializationInformationHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts ProviderInitializationInformation contract to ProviderInitializationInformation view.</summary>
        public static ProviderInitializationInformation ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ProviderInitializationInformation contract)
        {
            // WorkspaceLocation and TemporaryDirectory both pass through FolderPathHostAdapter,
            // and ExternalMappings and ProviderMappings both pass through
            // ExternalMappingArrayHostAdapter. Within each pair, only the position in this list
            // keeps the two values apart.
            return new ProviderInitializationInformation(contract.RootPath, FolderPathHostAdapter.ContractToViewAdapter(contract.WorkspaceLocation), FolderPathHostAdapter.ContractToViewAdapter(contract.TemporaryDirectory), contract.DataSourceInstanceId, contract.DataSourceInstanceName, ICoreServicesHostAdapter.ContractToViewAdapter(contract.CoreServices), ExternalMappingArrayHostAdapter.ContractToViewAdapter(contract.ExternalMappings), ExternalMappingArrayHostAdapter.ContractToViewAdapter(contract.ProviderMappings), ISettingsProviderHostAdapter.ContractToViewAdapter(contract.ProviderSettings), ISecureSettingsProviderHostAdapter.ContractToViewAdapter(contract.ProviderSecureSettings), ProxySettingsHostAdapter.ContractToViewAdapter(contract.ProxySettings), contract.CoreIetfLanguageTag, ConnectivityStateHostAdapter.ContractToViewAdapter(contract.ConnectivityState), contract.OldestFileAllowed, SingleSignOnEnvironmentHostAdapter.ContractToViewAdapter(contract.SingleSignOnEnvironment));
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts ProviderInitializationInformation view to ProviderInitializationInformation contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ProviderInitializationInformation ViewToContractAdapter(ProviderInitializationInformation view)
        {
            // ProxySettings goes through ProxySettingsHostAdapter, which converts its proxy type
            // by a cast, and SingleSignOnEnvironment is converted by a direct cast. Changes in
            // those adapters therefore flow into this result.
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ProviderInitializationInformation(view.RootPath, FolderPathHostAdapter.ViewToContractAdapter(view.WorkspaceLocation), FolderPathHostAdapter.ViewToContractAdapter(view.TemporaryDirectory), view.DataSourceInstanceId, view.DataSourceInstanceName, ICoreServicesHostAdapter.ViewToContractAdapter(view.CoreServices), ExternalMappingArrayHostAdapter.ViewToContractAdapter(view.ExternalMappings), ExternalMappingArrayHostAdapter.ViewToContractAdapter(view.ProviderMappings), ISettingsProviderHostAdapter.ViewToContractAdapter(view.ProviderSettings), ISecureSettingsProviderHostAdapter.ViewToContractAdapter(view.ProviderSecureSettings), ProxySettingsHostAdapter.ViewToContractAdapter(view.ProxySettings), view.CoreIetfLanguageTag, ConnectivityStateHostAdapter.ViewToContractAdapter(view.ConnectivityState), view.OldestFileAllowed, SingleSignOnEnvironmentHostAdapter.ViewToContractAdapter(view.SingleSignOnEnvironment));
        }
        #endregion
    }
    #endregion
}
