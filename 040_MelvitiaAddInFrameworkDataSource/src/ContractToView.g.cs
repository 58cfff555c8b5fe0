namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System;
    
    
    [System.AddIn.Pipeline.HostAdapterAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ISettingsProviderContractToViewHostAdapter : Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ISettingsProvider
    {
        
        private Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISettingsProvider _contract;
        
        private System.AddIn.Pipeline.ContractHandle _handle;
        
        static ISettingsProviderContractToViewHostAdapter()
        {
        }
        
        public ISettingsProviderContractToViewHostAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISettingsProvider contract)
        {
            this._contract = contract;
            this._handle = new System.AddIn.Pipeline.ContractHandle(contract);
        }
        
        public void AddOrUpdate(string key, string value)
        {
            this._contract.AddOrUpdate(key, value);
        }
        
        public string GetValue(string key)
        {
            return this._contract.GetValue(key);
        }
        
        internal Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISettingsProvider GetSourceContract()
        {
            return this._contract;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ISettingsProviderHostAdapter
    {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ISettingsProvider ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISettingsProvider contract)
        {
            if ((contract == null))
            {
                return null;
            }
            if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) != true) && contract.GetType().Equals(typeof(ISettingsProviderViewToContractHostAdapter))))
            {
                return ((ISettingsProviderViewToContractHostAdapter)(contract)).GetSourceView();
            }
            return new ISettingsProviderContractToViewHostAdapter(contract);
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISettingsProvider ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ISettingsProvider view)
        {
            if ((view == null))
            {
                return null;
            }
            if (view.GetType().Equals(typeof(ISettingsProviderContractToViewHostAdapter)))
            {
                return ((ISettingsProviderContractToViewHostAdapter)(view)).GetSourceContract();
            }
            return new ISettingsProviderViewToContractHostAdapter(view);
        }
    }
}
