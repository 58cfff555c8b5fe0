/*
 * Keeps the long-lived services passed to its constructor and combines them in CreateFacilities
 * with per-call services to build a new Facilities each time. The factory itself checks nothing,
 * so null arguments only fail inside the Facilities constructor at CreateFacilities time. Each
 * call also creates a new Inventor project resolver and, through Facilities, sets up the static
 * logging again.
 */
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
    /// Creates fresh facilities for data source and operation providers.
    /// </summary>
    internal sealed class FacilitiesFactory : IFacilitiesFactory
    {
        /// <summary>
        /// These services are stored once and handed to every Facilities this factory creates.
        /// </summary>
        private readonly ICoreLogger _coreLogger;

        private readonly IAnalytics _analytics;

        private readonly IInteractive _interactiveHandler;

        private readonly IDriveMounter _driveMounter;

        private readonly IUserSettings _userSettings;


        private readonly IHostApplication _hostApplication;

        private readonly IProcessManager _processManager;

        private readonly IFeatureFlags _featureFlags;

        private readonly IAddInUtils _addInUtils;

        private readonly IFileOpener _fileOpener;

        /// <summary>
        /// Called on each CreateFacilities call rather than once, so resolvers are not shared
        /// between Facilities instances.
        /// </summary>
        private readonly IInventorProjectResolverFactory _inventorProjectResolverFactory;

        /// <summary>
        /// defines constructor
        /// </summary>
        public FacilitiesFactory(ICoreLogger coreLogger, IAnalytics analytics, IInteractive interactiveHandler, IDriveMounter driveMounter, IUserSettings userSettings, IHostApplication hostApplication, IProcessManager processManager, IFeatureFlags featureFlags, IAddInUtils addInUtils, IFileOpener fileOpener, IInventorProjectResolverFactory inventorProjectResolverFactory)
        {
            this._coreLogger = coreLogger;
            this._analytics = analytics;
            this._interactiveHandler = interactiveHandler;
            this._driveMounter = driveMounter;
            this._userSettings = userSettings;
            this._hostApplication = hostApplication;
            this._processManager = processManager;
            this._featureFlags = featureFlags;
            this._addInUtils = addInUtils;
            this._fileOpener = fileOpener;
            this._inventorProjectResolverFactory = inventorProjectResolverFactory;
        }

        /// <summary>
        /// defines create facility Implementation
        /// </summary>
        public IFacilities CreateFacilities(IJobReporter jobReporter, IPendingTasksManagerInternal pendingTasksManagerInternal, CreatableDriveNotifier creatableDriveNotifier, IMelvitiaWorkspaceMonitor workspaceMonitor, IConnectivityManager connectivityManager, IOpenTracer openTracer, IFeatureFlagToAnalyticsConverter featureFlagToAnalyticsConverter, IFeatureFlagsForOperations featureFlagsForOperations, IWorkspaceLocationManager workspaceManager)
        {
            // Always asks for the X86 resolver type.
            IInventorProjectResolver inventorProjectResolver = _inventorProjectResolverFactory.Create(InventorProjectResolverType.X86);

            // Arguments are passed in the positional order of the Facilities constructor; a null
            // add-in utils or file opener given to this factory surfaces here as
            // ArgumentNullException.
            return new Facilities(jobReporter, this._coreLogger, this._analytics, this._interactiveHandler, this._driveMounter, pendingTasksManagerInternal, creatableDriveNotifier, this._userSettings, workspaceMonitor, connectivityManager, this._hostApplication, this._processManager, inventorProjectResolver, openTracer, this._featureFlags, featureFlagToAnalyticsConverter, featureFlagsForOperations, workspaceManager, this._addInUtils, this._fileOpener);
        }
    }
}
