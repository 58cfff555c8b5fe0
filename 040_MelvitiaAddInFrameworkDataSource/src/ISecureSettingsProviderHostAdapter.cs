namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.Remoting;
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ISecureSettingsProviderHostAdapter
    {
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ISecureSettingsProvider ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISecureSettingsProvider contract)
        {
            if ((contract == null))
            {
                return null;
            }
            if (((RemotingServices.IsObjectOutOfAppDomain(contract) != true) && contract.GetType().Equals(typeof(ISecureSettingsProviderViewToContractHostAdapter))))
            {
                return ((ISecureSettingsProviderViewToContractHostAdapter)(contract)).GetSourceView();
            }
            return new ISecureSettingsProviderContractToViewHostAdapter(contract);
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISecureSettingsProvider ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ISecureSettingsProvider view)
        {
            if ((view == null))
            {
                return null;
            }
            if ((view.GetType().Equals(typeof(ISecureSettingsProviderContractToViewHostAdapter))))
            {
                return ((ISecureSettingsProviderContractToViewHostAdapter)(view)).GetSourceContract();
            }
            return new ISecureSettingsProviderViewToContractHostAdapter(view);
        }
    }
}
