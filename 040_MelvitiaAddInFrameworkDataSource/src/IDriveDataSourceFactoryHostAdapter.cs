namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn;
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;
    using System.Runtime.Remoting;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;
    using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.IDriveDataSourceFactoryContract;
    using View = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSourceFactory;
    
    // Disable the "this variable is not used" warning as every field would imply it.
    #pragma warning disable 0414
    // Disable the "this variable is never assigned to".
    #pragma warning disable 0649
    // Disable the "this event is never assigned to".
    #pragma warning disable 0067
    // Disable the "new keyword not required" warning. Generated code is always new.
    #pragma warning disable 0109

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IDriveDataSourceFactoryHostAdapter
    {
        internal static View ContractToViewAdapter(Contract contract)
        {
            if ((contract == null))
            {
                return null;
            }
            else if (((RemotingServices.IsObjectOutOfAppDomain(contract) == false) 
                        && (contract.GetType() == typeof(IDriveDataSourceFactoryViewToContractHostAdapter))))
            {
                return ((IDriveDataSourceFactoryViewToContractHostAdapter)(contract)).GetSourceView();
            }
            else
            {
                return new IDriveDataSourceFactoryContractToViewHostAdapter(contract);
            }
        }
        
        internal static Contract ViewToContractAdapter(View view)
        {
            if ((view == null))
            {
                return null;
            }
            else if ((view.GetType() == typeof(IDriveDataSourceFactoryContractToViewHostAdapter)))
            {
                return ((IDriveDataSourceFactoryContractToViewHostAdapter)(view)).GetSourceContract();
            }
            else
            {
                return new IDriveDataSourceFactoryViewToContractHostAdapter(view);
            }
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IDriveDataSourceFactoryViewToContractHostAdapter : ContractBase
                                                                    , IDriveDataSourceFactoryContract
    {
        private View _view;
        
        public IDriveDataSourceFactoryViewToContractHostAdapter(View view)
        {
            _view = view;
        }
        
        public virtual FactoryInformation GetInformation()
        {
            return FactoryInformationHostAdapter.ViewToContractAdapter(_view.GetInformation());
        }
        
        public virtual void InitializeInstance(ICoreServices coreServices, ProxySettings proxySettings, FolderPath defaultWorkspaceRootDirectory, string coreIetfLanguageTag, ConnectivityState connectivityState, HostInformation hostInformation)
        {
            _view.InitializeInstance(ICoreServicesHostAdapter.ContractToViewAdapter(coreServices), ProxySettingsHostAdapter.ContractToViewAdapter(proxySettings), FolderPathHostAdapter.ContractToViewAdapter(defaultWorkspaceRootDirectory), coreIetfLanguageTag, ConnectivityStateHostAdapter.ContractToViewAdapter(connectivityState), HostInformationHostAdapter.ContractToViewAdapter(hostInformation));
        }
        
        public virtual TrayMenuItem[] GetCustomTrayMenus()
        {
            return TrayMenuItemArrayHostAdapter.ViewToContractAdapter(_view.GetCustomTrayMenus());
        }
        
        public virtual void ExecuteCustomTrayMenu(ExecutionContext executionContext, string commandId)
        {
            _view.ExecuteCustomTrayMenu(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), commandId);
        }
        
        public virtual Drive[] GetFixedDrives(ExecutionContext executionContext)
        {
            return DriveArrayHostAdapter.ViewToContractAdapter(_view.GetFixedDrives(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext)));
        }
        
        public virtual Drive CreateUserDrive(ExecutionContext executionContext)
        {
            return DriveHostAdapter.ViewToContractAdapter(_view.CreateUserDrive(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext)));
        }
        
        public virtual Drive CreateUserDriveSilently(ExecutionContext executionContext, string driveName, FolderPath workspaceLocation, KeyValuePair[] properties)
        {
            return DriveHostAdapter.ViewToContractAdapter(_view.CreateUserDriveSilently(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), driveName, FolderPathHostAdapter.ContractToViewAdapter(workspaceLocation), KeyValuePairArrayHostAdapter.ContractToViewAdapter(properties)));
        }
        
        internal View GetSourceView()
        {
            return _view;
        }
    }
}
