/*
 * Bundles the services that providers, operations and operation handlers receive, fixed once the
 * constructor returns. The constructor checks a few arguments, sets up the static Logging class
 * with the given core logger, then stores everything in get-only properties. workspaceMonitor and
 * workspaceManager are checked before logging is set up, while a null addInUtils or fileOpener
 * throws only after logging and the earlier properties are already set. Other services may be
 * null.
 */
using System;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.AddIns.Host.Maf.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Process;
using Melvitia.Core;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.Utils.LoggingInterfaces;
using Melvitia.Server.Core.WorkspaceMonitor;
using Melvitia.Server.Core.Interfaces;
using Autodesk.Extensions.OpenTracing;

namespace Melvitia.Server.Core
{
    /// <summary>
    /// Aggregates all the facilities available to providers, operations and operation handlers.
    /// </summary>
    internal class Facilities : IFacilities
    {
        public Facilities(IJobReporter jobReporter, ICoreLogger coreLogger, IAnalytics analytics, IInteractive interactiveHandler, IDriveMounter driveMounter, IPendingTasksManagerInternal pendingTasksManager, CreatableDriveNotifier creatableDriveNotifier, IUserSettings userSettings, IMelvitiaWorkspaceMonitor workspaceMonitor, IConnectivityManager connectivityManager, IHostApplication hostApplication, IProcessManager processManager, IInventorProjectResolver inventorProjectResolver, IOpenTracer openTracer, IFeatureFlags featureFlags, IFeatureFlagToAnalyticsConverter featureFlagToAnalyticsConverter, IFeatureFlagsForOperations featureFlagsForOperations, IWorkspaceLocationManager workspaceManager, IAddInUtils addInUtils, IFileOpener fileOpener)
        {
            // These two checks run before anything else, so a failure here leaves the static
            // logging untouched.
            Check.IsNotNull(workspaceMonitor, "workspaceMonitor");
            Check.IsNotNull(workspaceManager, "workspaceManager");

            // Every new Facilities instance sets up the static Logging class again with its own
            // core logger.
            Logging.Initialize(coreLogger);

            this.JobReporter = jobReporter;
            this.InteractiveHandler = interactiveHandler;
            this.PendingTasksManager = pendingTasksManager;
            this.CreatableDriveNotifier = creatableDriveNotifier;
            this.UserSettings = userSettings;
            this.MelvitiaWorkspaceMonitor = workspaceMonitor;
            this.ConnectivityManager = connectivityManager;
            this.HostApplication = hostApplication;
            this.ProcessManager = processManager;
            this.InventorProjectResolver = inventorProjectResolver;
            // Logger is the logger held by the core logger; a null core logger leaves it null.
            this.Logger = coreLogger?.Logger;
            this.Analytics = analytics;
            this.DriveMounter = driveMounter;
            this.OpenTracer = openTracer;
            this.FeatureFlags = featureFlags;
            this.FeatureFlagToAnalyticsConverter = featureFlagToAnalyticsConverter;
            this.FeatureFlagsForOperations = featureFlagsForOperations;
            this.WorkspaceManager = workspaceManager;
            // These two throw ArgumentNullException directly, after the steps above have already
            // run.
            this.AddInUtils = addInUtils ?? throw new ArgumentNullException(nameof(addInUtils));
            this.FileOpener = fileOpener ?? throw new ArgumentNullException(nameof(fileOpener));
        }

        public IDriveMounter DriveMounter { get; }

        public IJobReporter JobReporter { get; }

        public IInteractive InteractiveHandler { get; }

        public IPendingTasksManagerInternal PendingTasksManager { get; }

        public CreatableDriveNotifier CreatableDriveNotifier { get; }

        public IUserSettings UserSettings { get; }

        public IMelvitiaWorkspaceMonitor MelvitiaWorkspaceMonitor { get; }

        public IConnectivityManager ConnectivityManager { get; }

        public IHostApplication HostApplication { get; }

        public IProcessManager ProcessManager { get; }
        public IInventorProjectResolver InventorProjectResolver { get; }

        /// <summary>
        /// Populated from coreLogger.Logger, so it can be null; code using it here guards with
        /// "?.".
        /// </summary>
        public ILogger Logger { get; }

        public IAnalytics Analytics { get; }

        public IOpenTracer OpenTracer { get; }

        public IFeatureFlags FeatureFlags { get; }

        public IFeatureFlagToAnalyticsConverter FeatureFlagToAnalyticsConverter { get; }

        public IFeatureFlagsForOperations FeatureFlagsForOperations { get; }

        public IWorkspaceLocationManager WorkspaceManager { get; }

        public IAddInUtils AddInUtils { get; }

        public IFileOpener FileOpener { get; }
    }
}
