namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class DataSourceCapabilitiesAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceCapabilities ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceCapabilities contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceCapabilities(references: contract.References, usePathBasedReferences: contract.UsePathBasedReferences, upload: contract.Upload, download: contract.Download, delete: contract.Delete, thumbnails: contract.Thumbnails, signIn: contract.SignIn, signOut: contract.SignOut, usesSingleSignOn: contract.UsesSingleSignOn, locking: contract.Locking);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceCapabilities ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceCapabilities view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceCapabilities(references: view.References, usePathBasedReferences: view.UsePathBasedReferences, upload: view.Upload, download: view.Download, delete: view.Delete, thumbnails: view.Thumbnails, signIn: view.SignIn, signOut: view.SignOut, usesSingleSignOn: view.UsesSingleSignOn, locking: view.Locking);
        }
    }
}
