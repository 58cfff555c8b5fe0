namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IOnlineDriveDataSourceAddInAdapter {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IOnlineDriveDataSource ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IOnlineDriveDataSourceContract contract) {
            if ((contract == null)) {
                return null;
            }
            if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) != true) 
                        && contract.GetType().Equals(typeof(IOnlineDriveDataSourceViewToContractAddInAdapter)))) {
                return ((IOnlineDriveDataSourceViewToContractAddInAdapter)(contract)).GetSourceView();
            }
            return new IOnlineDriveDataSourceContractToViewAddInAdapter(contract);
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IOnlineDriveDataSourceContract ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IOnlineDriveDataSource view) {
            if ((view == null)) {
                return null;
            }
            if (view.GetType().Equals(typeof(IOnlineDriveDataSourceContractToViewAddInAdapter))) {
                return ((IOnlineDriveDataSourceContractToViewAddInAdapter)(view)).GetSourceContract();
            }
            return new IOnlineDriveDataSourceViewToContractAddInAdapter(view);
        }
    }
}
