namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters {
    using global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings;
    using System.CodeDom.Compiler;
    using System.Runtime.Remoting;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ISecureSettingsProviderAddInAdapter {
        
        internal static global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISecureSettingsProvider ContractToViewAdapter(ISecureSettingsProvider contract) {
            if ((contract == null)) {
                return null;
            }
            if (((RemotingServices.IsObjectOutOfAppDomain(contract) != true) && contract.GetType().Equals(typeof(ISecureSettingsProviderViewToContractAddInAdapter)))) {
                return ((ISecureSettingsProviderViewToContractAddInAdapter)(contract)).GetSourceView();
            }
            return new ISecureSettingsProviderContractToViewAddInAdapter(contract);
        }

        internal static ISecureSettingsProvider ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISecureSettingsProvider view) {
            if ((view == null)) {
                return null;
            }
            if (view.GetType().Equals(typeof(ISecureSettingsProviderContractToViewAddInAdapter))) {
                return ((ISecureSettingsProviderContractToViewAddInAdapter)(view)).GetSourceContract();
            }
            return new ISecureSettingsProviderViewToContractAddInAdapter(view);
        }
    }
}
