using System.AddIn.Contract;
using System.AddIn.Pipeline;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory
{
    /// <summary>
    /// Contract for creating a drive data source factory.
    /// </summary>
    [AddInContract]
    public interface IDriveDataSourceFactoryContract : IContract
    {
        /// <summary>
        /// Gets the information about the factory.
        /// </summary>
        /// <returns>The information about the factory.</returns>
        FactoryInformation GetInformation();

        /// <summary>
        /// Initializes the data drive factory instance.
        /// </summary>
        /// <param name="coreServices">The core services passed by Core.</param>
        /// <param name="proxySettings">The proxy settings for the Add-In.</param>
        /// <param name="defaultWorkspaceRootDirectory">The root directory where the workspaces should be located.</param>
        /// <param name="coreIetfLanguageTag">The locale in which the application is currently running.</param>
        /// <param name="connectivityState">The initial state of the drive data source process.</param>
        /// <param name="hostInformation">The host information.</param>
        void InitializeInstance(ICoreServices coreServices, ProxySettings proxySettings, FolderPath defaultWorkspaceRootDirectory, string coreIetfLanguageTag, ConnectivityState connectivityState, HostInformation hostInformation);

        /// <summary>
        /// Gets the custom tray menus of the Add-In supported.
        /// </summary>
        /// <returns>Custom tray menu of the Add-In</returns>
        TrayMenuItem[] GetCustomTrayMenus();

        /// <summary>
        /// Executes commands that users uses from the tray
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="commandId">CustomMenu Id that need to be executed</param>
        void ExecuteCustomTrayMenu(ExecutionContext executionContext, string commandId);

        /// <summary>
        /// Gets the fixed drives of the Add-In.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <returns>List of fixed drives.</returns>
        Drive[] GetFixedDrives(ExecutionContext executionContext);

        /// <summary>
        /// Creates a new workspace 
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <returns>The new drive that was created by the provider.</returns>
        Drive CreateUserDrive(ExecutionContext executionContext);

        /// <summary>
        /// Creates a new user drive (workspace) with given name and location.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="driveName">Name of the drive (workspace)</param>
        /// <param name="workspaceLocation">Location of the workspace</param>
        /// <param name="properties">Properties that pre-populate the drive with certain values</param>
        /// <returns>The new drive that was created by the provider.</returns>
        Drive CreateUserDriveSilently(ExecutionContext executionContext, string driveName, FolderPath workspaceLocation, KeyValuePair[] properties);
    }
}
