namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System;
    using System.Security;
    using System.CodeDom.Compiler;
    using System.AddIn.Pipeline;
    using System.AddIn.Contract;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IDriveDataSourceAddInAdapter
    {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSource ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract contract)
        {
            if ((contract == null))
            {
                return null;
            }
            // Short circuit for optimization in the case of reverse adapters
            if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) != true) 
                        && contract.GetType().Equals(typeof(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IDriveDataSourceViewToContractAddInAdapter))))
            {
                return ((Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IDriveDataSourceViewToContractAddInAdapter)(contract)).GetSourceView();
            }
            else
            {
                return new Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IDriveDataSourceContractToViewAddInAdapter(contract);
            }
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSource view)
        {
            if ((view == null))
            {
                return null;
            }
            // Short circuit for optimization in the case of reverse adapters
            if (view.GetType().Equals(typeof(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IDriveDataSourceContractToViewAddInAdapter)))
            {
                return ((Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IDriveDataSourceContractToViewAddInAdapter)(view)).GetSourceContract();
            }
            else
            {
                return new Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IDriveDataSourceViewToContractAddInAdapter(view);
            }
        }
    }
}
