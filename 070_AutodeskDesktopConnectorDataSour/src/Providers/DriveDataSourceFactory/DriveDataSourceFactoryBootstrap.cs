/*
 * Adapts host calls made through the versioned provider-view factory interface to the plug-in's
 * DriveDataSourceFactory held in Implementation. Each method converts host types to API types,
 * calls the matching Implementation member, converts the result back, and runs the whole step
 * through ApiWrapper.Execute with the logger, an optional context, the implementation's method
 * wrapper and the interface method name. InitializeInstance fills HostInformation and
 * DataSourceInstanceInfo, which every later call copies into a fresh ExecutionContext, so the host
 * is expected to call it first. Implementation must be assigned before any call, because its
 * members are read while the wrapper's arguments are built.
 */
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory
{
    /// <summary>Provides plugin developers with the basic build blocks for developing Drive Data Source providers.</summary>
    /// <remarks>The host will only call the methods of this class, no matter if they are defined in the base class or overriden in child classes.</remarks>
    /// <example> Example of basic implementation of an empty Drive Data Source factory.
    /// <code>
    /// [Export(typeof(IDriveDataSourceFactory))]
    /// [ExportMetadata(nameof(ProviderMetadataKeys.Implementation), nameof(Provider))]
    /// public class Provider : DriveDataSourceFactoryBootstrap
    /// {
    /// }
    /// </code>
    /// <br/>
    /// <br/> Note that the factory should also be exported using the attributes shown on this example.
    /// </example>
    public abstract class DriveDataSourceFactoryBootstrap : Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSourceFactory
    {
        /// <summary>The class instance where the specific implementation is provided.</summary>
        /// <value>An <see cref="Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory.DriveDataSourceFactory" /> object.</value>
        public DriveDataSourceFactory Implementation { get; set; }

        /// <summary>Host information.</summary>
        /// <value>A <see cref="HostInformation" /> object containing information about the host application.</value>
        internal HostInformation HostInformation { get; set; }

        /// <summary>Data Source instance information.</summary>
        /// <value>A <see cref="DataSourceInstanceInformation" /> object containing information about the data source instance.</value>
        internal DataSourceInstanceInformation DataSourceInstanceInfo { get; set; }

        /// <summary>
        /// Builds the shared host and instance details, then hands converted settings to
        /// Implementation.Initialize.
        /// </summary>
        public void InitializeInstance(
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ICoreServices coreServices,
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ProxySettings proxySettings,
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderPath defaultWorkspaceRootDirectory,
            string coreIetfLanguageTag,
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ConnectivityState connectivityState,
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.HostInformation hostInformation)
        {
            // The logger is read with a null-conditional, so if Implementation has no CoreServices
            // yet, no logger is passed instead of the read throwing; no context exists yet, hence
            // null.
            ApiWrapper.Execute(() =>
            {
                // Host details come from the host file rather than from the hostInformation
                // argument, which is only used for its single sign-on environment below.
                HostInformation = HostInformation.CreateFromHostFile();

                // GetType() is the derived plug-in class, so this reads the file version of the
                // plug-in's own assembly.
                var hostImplementationVersion = FileVersionInfo.GetVersionInfo(GetType().Assembly.Location);
                // This reads the assembly that defines this base class, giving the API's product
                // version alongside the plug-in's file version.
                var apiVersion = FileVersionInfo.GetVersionInfo(typeof(DriveDataSourceFactoryBootstrap).Assembly.Location);
                // Stored so that each later ExecutionContext reports this instance as a factory
                // under the implementation's request id name.
                DataSourceInstanceInfo = new DataSourceInstanceInformation(
                    DataSourceInstanceInformation.Type.Factory,
                    Implementation.RequestIdName,
                    hostImplementationVersion.FileVersion,
                    apiVersion.ProductVersion);

                // The CoreServices wrapper gets the implementation's logging tag, the host's
                // single sign-on environment and a new login status notifier.
                Implementation.Initialize(
                    new CoreServices.CoreServices(coreServices, Implementation.LoggingTag, hostInformation.SingleSignOnEnvironment, new CoreServices.SingleSignOn.LoginStatusChangeNotifier()),
                    new ProxySettings(proxySettings),
                    new FolderPath((string)defaultWorkspaceRootDirectory),
                    coreIetfLanguageTag,
                    (ConnectivityState)connectivityState);
            }, Implementation.CoreServices?.Logger, null, Implementation.ExecuteApiMethodWrapper, nameof(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSourceFactory.InitializeInstance));
        }

        /// <summary>
        /// Asks the plug-in to create a drive interactively and returns it in host form.
        /// </summary>
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Drive CreateUserDrive(
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext)
        {
            // The context is built before the wrapper runs so the same instance reaches both the
            // implementation and the wrapper.
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInfo, executionContext);
            return ApiWrapper.Execute(
                () =>
                {
                    var driveApi = Implementation.CreateUserDrive(context);
                    // A null drive from the plug-in becomes the Drive.NotCreated value rather than
                    // a null return to the host.
                    return driveApi == null
                    ? Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Drive.NotCreated
                    : driveApi.ToProviderViews();
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSourceFactory.CreateUserDrive));
        }

        /// <summary>
        /// Creates a drive without user interaction from a name, workspace folder and key-value
        /// properties supplied by the host.
        /// </summary>
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Drive CreateUserDriveSilently(
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext,
            string driveName,
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderPath workspaceLocation,
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] properties)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInfo, executionContext);
            return ApiWrapper.Execute(
                () =>
                {
                    // The workspace path is rewrapped as an API FolderPath and the properties
                    // array is converted before the plug-in sees them.
                    var driveApi = Implementation.CreateUserDriveSilently(
                        context,
                        driveName,
                        new FolderPath((string)workspaceLocation),
                        properties.ToAPI());

                    // As in CreateUserDrive, a null result maps to Drive.NotCreated.
                    return driveApi == null
                    ? Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Drive.NotCreated
                    : driveApi.ToProviderViews();
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSourceFactory.CreateUserDriveSilently));
        }

        /// <summary>
        /// Forwards the command id of the tray menu item the user chose, unchanged, to the plug-in.
        /// </summary>
        public void ExecuteCustomTrayMenu(
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext,
            string commandId)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInfo, executionContext);
            ApiWrapper.Execute(() => Implementation.ExecuteCustomTrayMenu(context, commandId), Implementation.CoreServices?.Logger, context, Implementation.ExecuteApiMethodWrapper, nameof(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSourceFactory.ExecuteCustomTrayMenu));
        }

        /// <summary>
        /// No execution context is available here, so null is passed to the wrapper.
        /// </summary>
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TrayMenuItem[] GetCustomTrayMenus()
        {
            return ApiWrapper.Execute(
                () =>
                {
                    var trayMenus = Implementation.GetCustomTrayMenus();
                    // A null menu list from the plug-in is returned to the host as null rather
                    // than an empty array.
                    return trayMenus?.ToProviderViews();
                },
                Implementation.CoreServices?.Logger,
                null,
                Implementation.ExecuteApiMethodWrapper,
                nameof(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSourceFactory.GetCustomTrayMenus));
        }

        /// <summary>
        /// Returns the plug-in's fixed drives converted to host form.
        /// </summary>
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Drive[] GetFixedDrives(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInfo, executionContext);
            return ApiWrapper.Execute(
                () =>
                {
                    var driveApis = Implementation.GetFixedDrives(context);
                    // A null result stays null; otherwise each drive is converted.
                    return driveApis?.ToProviderViews();
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSourceFactory.GetFixedDrives));
        }

        /// <summary>
        /// Like GetCustomTrayMenus, this runs without an execution context and returns the
        /// plug-in's FactoryInformation converted to the host type.
        /// </summary>
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FactoryInformation GetInformation()
        {
            return ApiWrapper.Execute(
                () => Implementation.GetInformation().ToProviderView(),
                Implementation.CoreServices?.Logger,
                null,
                Implementation.ExecuteApiMethodWrapper,
                nameof(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSourceFactory.GetInformation));
        }
    }
}
