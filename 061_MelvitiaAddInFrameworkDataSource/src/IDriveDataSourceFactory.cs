namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [System.AddIn.Pipeline.AddInBase()]
    public interface IDriveDataSourceFactory
    {
        FactoryInformation GetInformation();

        void InitializeInstance(ICoreServices coreServices, ProxySettings proxySettings, FolderPath defaultWorkspaceRootDirectory, string coreIetfLanguageTag, ConnectivityState connectivityState, HostInformation hostInformation);

        TrayMenuItem[] GetCustomTrayMenus();

        void ExecuteCustomTrayMenu(ExecutionContext executionContext, string commandId);

        Drive[] GetFixedDrives(ExecutionContext executionContext);

        Drive CreateUserDrive(ExecutionContext executionContext);

        Drive CreateUserDriveSilently(ExecutionContext executionContext, string driveName, FolderPath workspaceLocation, KeyValuePair[] properties);
    }
}
