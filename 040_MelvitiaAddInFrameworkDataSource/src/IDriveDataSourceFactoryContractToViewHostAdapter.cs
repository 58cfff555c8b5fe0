namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
using System.CodeDom.Compiler;
using System.AddIn.Pipeline;
using System.Collections.Generic;
using contractv2_System_AddIn = System.AddIn.Contract;
using hostview_AddInFramework_DataSourceProviders_HostViews_V1500 = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_ProviderContracts_DriveDataSourceFactory = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;


[GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
[HostAdapterAttribute()]
public class IDriveDataSourceFactoryContractToViewHostAdapter : hostview_AddInFramework_DataSourceProviders_HostViews_V1500.IDriveDataSourceFactory
{
	
	private contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_ProviderContracts_DriveDataSourceFactory.IDriveDataSourceFactoryContract _contract;
	
	private ContractHandle _handle;
	
	static IDriveDataSourceFactoryContractToViewHostAdapter()
	{
	}
	
	public IDriveDataSourceFactoryContractToViewHostAdapter(contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_ProviderContracts_DriveDataSourceFactory.IDriveDataSourceFactoryContract contract)
	{
		this._contract = contract;
		this._handle = new ContractHandle(contract);
	}

	/// <summary>
	/// Gets the FactoryInformation for the provider
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.FactoryInformation GetInformation()
	{
		return FactoryInformationHostAdapter.ContractToViewAdapter(this._contract.GetInformation());
	}
	
	/// <summary>
	/// Initialize the drive instance
	/// </summary>
	public void InitializeInstance(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ICoreServices coreServices, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ProxySettings proxySettings, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.FolderPath defaultWorkspaceRootDirectory, string coreIetfLanguageTag, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ConnectivityState connectivityState, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.HostInformation hostInformation)
	{
		this._contract.InitializeInstance(ICoreServicesHostAdapter.ViewToContractAdapter(coreServices), ProxySettingsHostAdapter.ViewToContractAdapter(proxySettings), FolderPathHostAdapter.ViewToContractAdapter(defaultWorkspaceRootDirectory), coreIetfLanguageTag, ConnectivityStateHostAdapter.ViewToContractAdapter(connectivityState), HostInformationHostAdapter.ViewToContractAdapter(hostInformation));
	}
	
	/// <summary>
	/// Gets the Custom TrayMenus of the provider
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.TrayMenuItem[] GetCustomTrayMenus()
	{
		return TrayMenuItemArrayHostAdapter.ContractToViewAdapter(this._contract.GetCustomTrayMenus());
	}
	
	/// <summary>
	/// Executes the Custom TrayMenus of the provider
	/// </summary>
	public void ExecuteCustomTrayMenu(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, string commandId)
	{
		this._contract.ExecuteCustomTrayMenu(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), commandId);
	}
	
	/// <summary>
	/// Gets the Drives ... The Drives contain the root folder objects.
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Drive[] GetFixedDrives(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext)
	{
		return DriveArrayHostAdapter.ContractToViewAdapter(this._contract.GetFixedDrives(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext)));
	}
	
	/// <summary>
	/// Generally this invokes an interactive dialog box for the user to specify the details needed for a connection to the workspace.
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Drive CreateUserDrive(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext)
	{
		return DriveHostAdapter.ContractToViewAdapter(this._contract.CreateUserDrive(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext)));
	}
	
	/// <summary>
	/// Create a user drive silently accepting the NVP properties for the connection
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Drive CreateUserDriveSilently(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, string driveName, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.FolderPath workspaceLocation, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.KeyValuePair[] properties)
	{
		return DriveHostAdapter.ContractToViewAdapter(this._contract.CreateUserDriveSilently(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), driveName, FolderPathHostAdapter.ViewToContractAdapter(workspaceLocation), KeyValuePairArrayHostAdapter.ViewToContractAdapter(properties)));
	}
	
	internal contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_ProviderContracts_DriveDataSourceFactory.IDriveDataSourceFactoryContract GetSourceContract()
	{
		return this._contract;
	}
}
}
