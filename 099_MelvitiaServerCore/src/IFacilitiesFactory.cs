using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Interfaces;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.WorkspaceMonitor;
using Autodesk.Extensions.OpenTracing;

namespace Melvitia.Server.Core
{
    /// <summary>
    /// Factory to create the facilities for core.
    /// </summary>
    internal interface IFacilitiesFactory
    {
        /// <summary>
        /// Creates the facilities.
        /// </summary>
        /// <param name="jobReporter">The job reporter.</param>
        /// <param name="pendingTasksManagerInternal">The pending tasks manager.</param>
        /// <param name="creatableDriveNotifier">The notifier of drives.</param>
        /// <param name="workspaceMonitor">The workspace monitor.</param>
        /// <param name="connectivityManager">The connectivity manager.</param>
        /// <param name="openTracer">The open tracer.</param>
        /// <param name="featureFlagToAnalyticsConverter">The feature flag to analytics converter.</param>
        /// <param name="featureFlagsForOperations">The feature flags for operations.</param>
        /// <param name="workspaceManager">The workspace location manager.</param>
        /// <returns>The created facilities.</returns>
        IFacilities CreateFacilities(IJobReporter jobReporter, IPendingTasksManagerInternal pendingTasksManagerInternal, CreatableDriveNotifier creatableDriveNotifier, IMelvitiaWorkspaceMonitor workspaceMonitor, IConnectivityManager connectivityManager, IOpenTracer openTracer, IFeatureFlagToAnalyticsConverter featureFlagToAnalyticsConverter, IFeatureFlagsForOperations featureFlagsForOperations, IWorkspaceLocationManager workspaceManager);
    }
}
