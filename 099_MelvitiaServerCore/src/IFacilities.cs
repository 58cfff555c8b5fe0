using Autodesk.Common.IO;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddIns.Host.Maf.Utilities;
using Item = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Net;
using Melvitia.Common.Utilities.Process;
using Melvitia.Core;
using Melvitia.Server.Core;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Interfaces;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.WorkspaceMonitor;
using ILogger = Autodesk.Common.Logging.ILogger;
using Autodesk.Extensions.OpenTracing;


namespace Melvitia.Server.Core
{
    /// <summary>
    /// Operating system facilities for core.
    /// </summary>
    internal interface IFacilities
    {
        /// <summary>
        /// Gets the drive mounter.
        /// </summary>
        IDriveMounter DriveMounter { get; }

        /// <summary>
        /// Gets the job reporter.
        /// </summary>
        IJobReporter JobReporter { get; }

        /// <summary>
        /// Gets the interactive handler.
        /// </summary>
        IInteractive InteractiveHandler { get; }

        /// <summary>
        /// Gets the pending tasks manager.
        /// </summary>
        IPendingTasksManagerInternal PendingTasksManager { get; }

        /// <summary>
        /// Gets the notifier of Drives.
        /// </summary>
        CreatableDriveNotifier CreatableDriveNotifier { get; }

        /// <summary>
        /// Gets the user settings.
        /// </summary>
        IUserSettings UserSettings { get; }

        /// <summary>
        /// Gets the workspace monitor.
        /// </summary>
        IMelvitiaWorkspaceMonitor MelvitiaWorkspaceMonitor { get; }

        /// <summary>
        /// Gets the ConnectivityManager.
        /// </summary>
        IConnectivityManager ConnectivityManager { get; }

        /// <summary>
        /// Gets the HostApplication.
        /// </summary>
        IHostApplication HostApplication { get; }

        /// <summary>
        /// Gets the ProcessManager.
        /// </summary>
        IProcessManager ProcessManager { get; }

        /// <summary>
        /// Gets the Inventor Project Resolver.
        /// </summary>
        IInventorProjectResolver InventorProjectResolver { get; }

        /// <summary>
        /// Gets the logger to be used with the Core services.
        /// </summary>
        ILogger Logger { get; }

        /// <summary>
        /// Gets the Analytics.
        /// </summary>
        IAnalytics Analytics { get; }

        /// <summary>
        /// Gets the IOpenTracer.
        /// </summary>
        IOpenTracer OpenTracer { get; }

        /// <summary>
        /// Gets the FeatureFlags.
        /// </summary>
        IFeatureFlags FeatureFlags { get; }

        /// <summary>
        /// Gets the FeatureFlagToAnalyticsConverter.
        /// </summary>
        IFeatureFlagToAnalyticsConverter FeatureFlagToAnalyticsConverter { get; }

        /// <summary>
        /// Gets the feature flags for operations.
        /// </summary>
        IFeatureFlagsForOperations FeatureFlagsForOperations { get; }

        /// <summary>
        /// Gets the Workspace Location Manager.
        /// </summary>
        IWorkspaceLocationManager WorkspaceManager { get; }

        /// <summary>
        /// Gets the AddIn Utils
        /// </summary>
        IAddInUtils AddInUtils { get; }

        /// <summary>
        /// Gets the file opener.
        /// </summary>
        IFileOpener FileOpener { get; }
    }
}
