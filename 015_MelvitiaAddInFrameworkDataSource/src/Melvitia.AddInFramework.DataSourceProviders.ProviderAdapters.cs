namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    [System.AddIn.Pipeline.AddInAdapter()]
    public class ISecureSettingsProviderViewToContractAddInAdapter : System.AddIn.Pipeline.ContractBase, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISecureSettingsProvider {
        
        private Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISecureSettingsProvider _view;
        
        public ISecureSettingsProviderViewToContractAddInAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISecureSettingsProvider view) {
            this._view = view;
        }
        
        internal Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISecureSettingsProvider GetSourceView() {
            return this._view;
        }
        
        public void AddOrUpdateEncryptedValue(string key, string value) {
        }
        
        public string GetEncryptedValue(string key) {
            return default(string);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ISettingsProviderAddInAdapter {
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISettingsProvider ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISettingsProvider contract) {
            if ((contract == null)) {
                return null;
            }
            else {
                if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) == false) 
                            && contract.GetType().Equals(typeof(ISettingsProviderViewToContractAddInAdapter)))) {
                    return ((ISettingsProviderViewToContractAddInAdapter)(contract)).GetSourceView();
                }
                else {
                    return new ISettingsProviderContractToViewAddInAdapter(contract);
                }
            }
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISettingsProvider ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISettingsProvider view) {
            if ((view == null)) {
                return null;
            }
            else {
                if (view.GetType().Equals(typeof(ISettingsProviderContractToViewAddInAdapter))) {
                    return ((ISettingsProviderContractToViewAddInAdapter)(view)).GetSourceContract();
                }
                else {
                    return new ISettingsProviderViewToContractAddInAdapter(view);
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ISettingsProviderContractToViewAddInAdapter : Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISettingsProvider {
        
        private Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISettingsProvider _contract;
        
        private System.AddIn.Pipeline.ContractHandle _handle;
        
        static ISettingsProviderContractToViewAddInAdapter() {
        }
        
        public ISettingsProviderContractToViewAddInAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISettingsProvider contract) {
            this._contract = contract;
            this._handle = new System.AddIn.Pipeline.ContractHandle(contract);
        }

        public void AddOrUpdate(string key, string value) {
            this._contract.AddOrUpdate(key, value);
        }
        
        public string GetValue(string key) {
            return this._contract.GetValue(key);
        }
        
        internal Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISettingsProvider GetSourceContract() {
            return this._contract;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    [System.AddIn.Pipeline.AddInAdapter()]
    public class ISettingsProviderViewToContractAddInAdapter : System.AddIn.Pipeline.ContractBase, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISettingsProvider {
        
        private Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISettingsProvider _view;
        
        public ISettingsProviderViewToContractAddInAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISettingsProvider view) {
            this._view = view;
        }
        
        public virtual void AddOrUpdate(string key, string value) {
            this._view.AddOrUpdate(key, value);
        }
        
        public virtual string GetValue(string key) {
            return this._view.GetValue(key);
        }
        
        internal Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISettingsProvider GetSourceView() {
            return this._view;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ItemAddInAdapter {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item(contract.Id, contract.Name, contract.ToolTip, ProviderAdapters.RelativePathAddInAdapter.ContractToViewAdapter(contract.RelativePath), contract.LastModifiedTime, contract.CreateTime, contract.IsContainer, contract.IsAddressable, contract.IsDownloadable, contract.CanRename, contract.CanDelete, contract.CanMove, contract.CanCreate, ProviderAdapters.IconFileAddInAdapter.ContractToViewAdapter(contract.IconFile), ProviderAdapters.KeyValuePairArrayAddInAdapter.ContractToViewAdapter(contract.State), ProviderAdapters.KeyValuePairArrayAddInAdapter.ContractToViewAdapter(contract.Properties));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract(view.Id, view.Name, view.ToolTip, ProviderAdapters.RelativePathAddInAdapter.ViewToContractAdapter(view.RelativePath), view.LastModifiedTime, view.CreateTime, view.IsContainer, view.IsAddressable, view.IsDownloadable, view.CanRename, view.CanDelete, view.CanMove, view.CanCreate, ProviderAdapters.IconFileAddInAdapter.ViewToContractAdapter(view.IconFile), ProviderAdapters.KeyValuePairArrayAddInAdapter.ViewToContractAdapter(view.State), ProviderAdapters.KeyValuePairArrayAddInAdapter.ViewToContractAdapter(view.Properties));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ItemArrayAddInAdapter {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] contract) {
            if ((contract == null)) {
                return null;
            }
            else {
                Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[contract.Length];
                for (int i = 0; (i < contract.Length); i = (i + 1)) {
                    result[i] = ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(contract[i]);
                }
                return result;
            }
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] view) {
            if ((view == null)) {
                return null;
            }
            else {
                Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[view.Length];
                for (int i = 0; (i < view.Length); i = (i + 1)) {
                    result[i] = ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(view[i]);
                }
                return result;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ItemDataResponseAddInAdapter {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemDataResponse ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemDataResponse(ProviderAdapters.DataFormatStatusAddInAdapter.ContractToViewAdapter(contract.DataFormat), ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(contract.Item));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemDataResponse view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse(ProviderAdapters.DataFormatStatusAddInAdapter.ViewToContractAdapter(view.DataFormat), ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(view.Item));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ItemDataResponseArrayAddInAdapter {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemDataResponse[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse[] contract) {
            if ((contract == null)) {
                return null;
            }
            else {
                Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemDataResponse[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemDataResponse[contract.Length];
                for (int i = 0; (i < contract.Length); i = (i + 1)) {
                    result[i] = ProviderAdapters.ItemDataResponseAddInAdapter.ContractToViewAdapter(contract[i]);
                }
                return result;
            }
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemDataResponse[] view) {
            if ((view == null)) {
                return null;
            }
            else {
                Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse[view.Length];
                for (int i = 0; (i < view.Length); i = (i + 1)) {
                    result[i] = ProviderAdapters.ItemDataResponseAddInAdapter.ViewToContractAdapter(view[i]);
                }
                return result;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ItemExistenceAddInAdapter {
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemExistence ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemExistence contract) {
            return ((Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemExistence)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemExistence ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemExistence view) {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemExistence)(view));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ItemExistenceArrayAddInAdapter {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemExistence[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemExistence[] contract) {
            if ((contract == null)) {
                return null;
            }
            else {
                Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemExistence[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemExistence[contract.Length];
                for (int i = 0; (i < contract.Length); i = (i + 1)) {
                    result[i] = ProviderAdapters.ItemExistenceAddInAdapter.ContractToViewAdapter(contract[i]);
                }
                return result;
            }
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemExistence[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemExistence[] view) {
            if ((view == null)) {
                return null;
            }
            else {
                Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemExistence[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemExistence[view.Length];
                for (int i = 0; (i < view.Length); i = (i + 1)) {
                    result[i] = ProviderAdapters.ItemExistenceAddInAdapter.ViewToContractAdapter(view[i]);
                }
                return result;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IWorkspaceDataSourceAddInAdapter {
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IWorkspaceDataSource ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IWorkspaceDataSourceContract contract) {
            if ((contract == null)) {
                return null;
            }
            else {
                if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) == false) 
                            && contract.GetType().Equals(typeof(IWorkspaceDataSourceViewToContractAddInAdapter)))) {
                    return ((IWorkspaceDataSourceViewToContractAddInAdapter)(contract)).GetSourceView();
                }
                else {
                    return new IWorkspaceDataSourceContractToViewAddInAdapter(contract);
                }
            }
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IWorkspaceDataSourceContract ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IWorkspaceDataSource view) {
            if ((view == null)) {
                return null;
            }
            else {
                if (view.GetType().Equals(typeof(IWorkspaceDataSourceContractToViewAddInAdapter))) {
                    return ((IWorkspaceDataSourceContractToViewAddInAdapter)(view)).GetSourceContract();
                }
                else {
                    return new IWorkspaceDataSourceViewToContractAddInAdapter(view);
                }
            }
        }
    }
}
