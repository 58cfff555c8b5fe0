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
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IDriveDataSourceFactoryAddInAdapter
    {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSourceFactory ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.IDriveDataSourceFactoryContract contract)
        {
            if ((contract == null))
            {
                return null;
            }
            // Short circuit for optimization in the case of reverse adapters
            if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) != true) 
                        && contract.GetType().Equals(typeof(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IDriveDataSourceFactoryViewToContractAddInAdapter))))
            {
                return ((Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IDriveDataSourceFactoryViewToContractAddInAdapter)(contract)).GetSourceView();
            }
            else
            {
                return new Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IDriveDataSourceFactoryContractToViewAddInAdapter(contract);
            }
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.IDriveDataSourceFactoryContract ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSourceFactory view)
        {
            if ((view == null))
            {
                return null;
            }
            // Short circuit for optimization in the case of reverse adapters
            if (view.GetType().Equals(typeof(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IDriveDataSourceFactoryContractToViewAddInAdapter)))
            {
                return ((Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IDriveDataSourceFactoryContractToViewAddInAdapter)(view)).GetSourceContract();
            }
            else
            {
                return new Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IDriveDataSourceFactoryViewToContractAddInAdapter(view);
            }
        }
    }
}
