/*
 * Builds the API-facing project, hub and subscription objects for the desktop connector service
 * from core subscription data, and forwards subscription changes and design-open requests.
 * SubscriptionStateToApiCurrency collapses the subscription manager's states into four API states.
 * That mapped state also decides whether a project or hub gets an item id. An item id is formed by
 * finding a drive by drive type and joining the subscription's parent path with a path below the
 * hub. The public synchronous entry points run their async counterparts through
 * ExecuteAndHandleExceptionsSyncOverAsync, and subscription lists are rebuilt after the mapper
 * resolves project ids.
 */
namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    using Autodesk.Common.Exceptions;
    using Autodesk.Common.IO;
    using Autodesk.Common.Logging;
    using Autodesk.Extensions;

    using Melvitia.Common.Utilities.ExtensionMethods;
    using Melvitia.Common.Utilities.Tasks;
    using Melvitia.Core;
    using Melvitia.Core.Drive;
    using Melvitia.Core.ProjectManager;
    using Melvitia.Core.SubscriptionManager;
    using Melvitia.RemoteFileSystem.Contracts;
    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataContracts;
    using Melvitia.Server.Core.Service.ShellIntegration;
    using Melvitia.Server.Core.Utils;
    using Melvitia.VirtualFileSystem.Contracts;

    /// <summary>
    /// Version independant set of methods that VTIP service calls into.
    /// </summary>
    internal sealed partial class DesktopConnectorService : IDesktopConnectorServiceInternal, IDesktopConnectorService
    {        
        /// <summary>
        /// Read once from configuration when the type is initialized and shared by every instance.
        /// </summary>
        private static readonly int _getChildrenSleep = ConfigurationSettings.DataSourceServiceGetChildrenDelay;
        /// <summary>
        /// Static, so one tracker is shared by every instance of the service.
        /// </summary>
        private static readonly TaskTracker _taskTrackerForSendNotificationsFromCommandResultsAsync = new TaskTracker();
        /// <summary>
        /// Static lock object shared by every instance.
        /// </summary>
        private static readonly object _notificationLock = new object();

        /// <summary>
        /// Pairs a core project with the first subscription the mapper matches to it; with no match
        /// the state is NotSubscribed and the item id is null.
        /// </summary>
        private Project CreateProject(IProject project, IEnumerable<ISubscription> allSubscriptions)
        {
            var subscription = allSubscriptions.FirstOrDefault(s => _subscriptionToProjectMapper.IsProjectMatch(project, s));
            var apiSubscriptionState = subscription == null ? SubscriptionState.NotSubscribed : SubscriptionStateToApiCurrency(subscription.State);
            // An item id is built only when the mapped state is Subscribed, so queued or
            // in-progress subscriptions report a null id; the project's own path below the hub
            // comes from the subscription name.
            var itemId = subscription != null && apiSubscriptionState == SubscriptionState.Subscribed ?
                GetItemIdForSubscription(subscription, project.DriveType, s => (string)(RelativePath)s.SubscriptionName) : null;
            // A null project URL becomes an empty string rather than null, and a null drive type
            // is treated the same way below.
            string projectUrl = project.Url != null ? project.Url.ToString() : string.Empty;
            // The creation date is formatted with the invariant culture, so the string does not
            // change with the machine's locale.
            return new Project(
                                                project.ProjectName,
                                                project.Id.Value,
                                                projectUrl,
                                                project.HubUrn,
                                                project.DriveType ?? string.Empty,
                                                project.CreationDate.ToString(CultureInfo.InvariantCulture),
                                                apiSubscriptionState,
                                                itemId,
                                                project.SourceId);
        }

        /// <summary>
        /// Turns each core hub into an API hub in input order. A hub gets an item id only when some
        /// subscription both maps to Subscribed and is matched to the hub by the mapper.
        /// </summary>
        private IEnumerable<Hub> GetHubsInternal(IEnumerable<IHub> hubsEnumerable, IReadOnlyCollection<ISubscription> allSubscriptions)
        {
            var hubs = new List<Hub>();
            foreach (var cwHub in hubsEnumerable)
            {
                // Note: the items below are optional and will be null if the user is not subscribed to any hub-level subscription for this hub.
                var subscription = allSubscriptions.FirstOrDefault(s => IsSubscribedHubMatch(cwHub, s));

                // The callback returns an empty string, so Path.Combine returns the subscription's
                // parent path unchanged and the item id points at the hub folder itself.
                var itemId = subscription != null ? GetItemIdForSubscription(subscription, cwHub.DriveType, s => string.Empty) : null;
                var hub = new Hub(cwHub.HubName, cwHub.Id, itemId, cwHub.SourceId);
                hubs.Add(hub);
            }

            return hubs;
        }

        /// <summary>
        /// Returns null when no drive is found for the drive type, including a null drive type.
        /// Otherwise the id combines the drive's settings id with ParentPath joined to the
        /// callback's path; for example, a parent path of Hub\Projects and a project part of ProjA
        /// give Hub\Projects\ProjA.
        /// </summary>
        private ItemId GetItemIdForSubscription(ISubscription subscriptionInDatabase, string driveType, Func<ISubscription, string> getRelativePathFromHub)
        {
            var driveId = FindDriveIdByDriveType(driveType);
            if (!driveId.HasValue)
            {
                return null;
            }

            // Local path of the project relative to the Hub.
            var pathOffHub = getRelativePathFromHub(subscriptionInDatabase);

            // The drive lived path of the Hub subscription, and add the 'pathOffHub' of the subscribed project
            var relativePath = Path.Combine(subscriptionInDatabase.ParentPath.Value, pathOffHub);

            return new ItemId(new MelvitiaId(driveId.Value, relativePath));
        }

        /// <summary>
        /// Maps an optional drive instance id to that drive's type; a null id, or an id the
        /// selector finds no drive for, yields null.
        /// </summary>
        private string GetDriveTypeForFiltering(Guid? driveId)
        {
            if (driveId == null)
            {
                return null;
            }

            // This is not 100% perfect way of doing things, but it is the only way we can work with driveId today
            return _driveSelector.FindDriveByInstanceId(driveId.Value)?.Settings.DriveType;
        }

        /// <summary>
        /// A null drive type skips the lookup and yields null, and so does a type the selector
        /// finds no drive for.
        /// </summary>
        private Guid? FindDriveIdByDriveType(string driveType)
        {
            var drive = driveType == null ? null : _driveSelector.FindDriveByType(driveType);
            return drive?.Settings.Id;
        }

        /// <summary>
        /// UpdateFailed and ResubscribeFailed still report Subscribed, while SubscribeFailed,
        /// UnsubscribeFailed and UnsubscribePending report NotSubscribed. Any state not listed also
        /// falls to NotSubscribed.
        /// </summary>
        private static SubscriptionState SubscriptionStateToApiCurrency(Melvitia.Core.SubscriptionManager.SubscriptionState smState)
        {
            switch (smState)
            {
                case Melvitia.Core.SubscriptionManager.SubscriptionState.Subscribed:
                case Melvitia.Core.SubscriptionManager.SubscriptionState.UpdateFailed:
                case Melvitia.Core.SubscriptionManager.SubscriptionState.ResubscribeFailed:
                    return SubscriptionState.Subscribed;
                case Melvitia.Core.SubscriptionManager.SubscriptionState.SubscribePending:
                case Melvitia.Core.SubscriptionManager.SubscriptionState.ResubscribePending:
                case Melvitia.Core.SubscriptionManager.SubscriptionState.Initial:
                    return SubscriptionState.QueuedSubscription;
                case Melvitia.Core.SubscriptionManager.SubscriptionState.SubscribeInProgress:
                case Melvitia.Core.SubscriptionManager.SubscriptionState.UpdateInProgress:
                case Melvitia.Core.SubscriptionManager.SubscriptionState.ResubscribeInProgress:
                case Melvitia.Core.SubscriptionManager.SubscriptionState.UnsubscribeInProgress:
                    return SubscriptionState.InProgress;
                case Melvitia.Core.SubscriptionManager.SubscriptionState.Unknown:
                case Melvitia.Core.SubscriptionManager.SubscriptionState.SubscribeFailed:
                case Melvitia.Core.SubscriptionManager.SubscriptionState.UnsubscribeFailed:
                case Melvitia.Core.SubscriptionManager.SubscriptionState.UnsubscribePending:
                    return SubscriptionState.NotSubscribed;
                default:
                    return SubscriptionState.NotSubscribed;
            }
        }

        /// <summary>
        /// Opens the fusion design with the specified path in External Data.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="externalData">The external data.</param>
        public void OpenFusionDesignCommand(ExecutionContext executionContext, ExternalDataObject externalData)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));
            Check.IsNotNull(externalData, nameof(externalData));

            // Both arguments must be non-null, and externalData.Data must be non-null as well or
            // GetNonNullOrThrow throws.
            var fullFilePath = ExceptionUtils.GetNonNullOrThrow(externalData.Data, nameof(externalData.Data), nameof(OpenFusionDesignCommand));
            FileSystemPath clientPath = fullFilePath.ToFileSystemPath();

            // The drive is chosen by the file's path; a file outside every mounted drive is logged
            // as an error and nothing is opened.
            var drive = _driveSelector.FindDriveByPath(clientPath);
            if (drive == null)
            {
                _logger?.Log(LogType.Error, "Drive not found for file: {fullFilePath}", fullFilePath);
                return;
            }

            // A drive that yields no handler URI for the path logs a warning and returns without
            // opening anything.
            string fusionUri = drive.GetAppHandlerUri(clientPath);
            if (fusionUri == null)
            {
                _logger?.Log(LogType.Warning, "FusionUri not found for file: {fullFilePath}", fullFilePath);
                return;
            }

            _facilities.FileOpener.OpenAppHandlerUri(fusionUri);
        }

        public IEnumerable<Subscription> GetSubscriptions(ExecutionContext executionContext)
        {
            // Blocks on the async version through the shared exception-handling wrapper; the
            // execution context is not passed on.
            return ExecuteAndHandleExceptionsSyncOverAsync(GetSubscriptionsAsync);
        }

        private async Task<IEnumerable<Subscription>> GetSubscriptionsAsync()
        {
            // Takes every subscription the manager holds, then resolves their project ids before
            // conversion.
            var allSubscriptions = _subscriptionManager.GetAll();
            return await CreateSubscriptionsAsync(allSubscriptions).ConfigureAwait(continueOnCapturedContext: false);
        }

        public ModifySubscriptionsResult ModifySubscriptions(
            ExecutionContext executionContext,
            IEnumerable<string> projectIdsToSubscribe,
            IEnumerable<string> subscriptionUniqueIdsToUnsubscribe)
        {
            return ExecuteAndHandleExceptionsSyncOverAsync(
                () => ModifySubscriptionsAsync(projectIdsToSubscribe, subscriptionUniqueIdsToUnsubscribe));
        }

        private async Task<ModifySubscriptionsResult> ModifySubscriptionsAsync(
            IEnumerable<string> projectIdsToSubscribe,
            IEnumerable<string> subscriptionUniqueIdsToUnsubscribe)
        {
            // Null, empty and whitespace-only ids are dropped before wrapping; for example ["p1",
            // " ", null] yields only p1. Both sequences are lazy and are enumerated only when the
            // subscriber reads them.
            var projectIds = projectIdsToSubscribe.Where(id => !string.IsNullOrWhiteSpace(id)).Select(id => new ProjectId(id));
            var subscriptionUniqueIds = subscriptionUniqueIdsToUnsubscribe.Where(id => !string.IsNullOrWhiteSpace(id)).Select(id => new SubscriptionUniqueId(id));
            // CancellationToken.None is passed, so this call cannot be cancelled from here.
            var coreResult = await _subscriber.ModifySubscriptionsAsync(projectIds, subscriptionUniqueIds, System.Threading.CancellationToken.None).ConfigureAwait(false);
            
            // The returned subscriptions are rebuilt with their project ids, while the per-project
            // and per-subscription results from the core are passed through unchanged.
            return new ModifySubscriptionsResult(
                        await CreateSubscriptionsAsync(coreResult.Subscriptions).ConfigureAwait(continueOnCapturedContext: false),
                        coreResult.SubscribeResultsByProjectId, 
                        coreResult.UnsubscribeResultsBySubscriptionId);
        }

        private async Task<IEnumerable<Subscription>> CreateSubscriptionsAsync(IEnumerable<ISubscription> subscriptions)
        {
            // Resolves project ids for all subscriptions in one call. ToDictionary throws if the
            // same subscription appears twice in the mapper's result, and a null project id object
            // becomes a null string value.
            var subscriptionsWithProjectIdMap = await _subscriptionToProjectMapper.GetProjectIdsForSubscriptionsAsync(subscriptions).ConfigureAwait(continueOnCapturedContext: false);
            var subscriptionToProjectIdMap = subscriptionsWithProjectIdMap.ToDictionary(kvp => kvp.Key, kvp => kvp.Value?.Value);

            return CreateSubscriptions(subscriptions, subscriptionToProjectIdMap);
        }

        /// <summary>
        /// Converts the subscriptions in input order and fills the list before wrapping it. The
        /// returned collection therefore does not re-run the conversion each time it is enumerated.
        /// </summary>
        private IEnumerable<Subscription> CreateSubscriptions(IEnumerable<ISubscription> subscriptions, IReadOnlyDictionary<ISubscription, string> subscriptionToProjectIdMap)
        {
            var result = new List<Subscription>();
            result.AddRange(subscriptions.Select(s => CreateSubscription(s, subscriptionToProjectIdMap)));
            return new ReadOnlyOrderedCollectionWrapper<Subscription>(result);
        }

        private Subscription CreateSubscription(ISubscription s, IReadOnlyDictionary<ISubscription, string> subscriptionToProjectIdMap)
        {
            // A subscription missing from the map leaves projectId null.
            subscriptionToProjectIdMap.TryGetValue(s, out string projectId);
            bool isInitialSyncComplete = _subscriptionSyncTracker.HasSyncCompletedThisSession(s);

            // With _useCWStorage set and a non-empty project id, the project id becomes the API
            // id; otherwise the subscription's unique id is used. For example, projectId p1 gives
            // id p1, while a null or empty project id falls back to UniqueId.
            var id = _useCWStorage && projectId != null && !projectId.Equals(string.Empty)? projectId : s.UniqueId.Value;
            return new Subscription(s.DriveType, id, s.DisplaySubscriptionName, s.SubscriptionFolderPath.Value, SubscriptionStateToApiCurrency(s.State), projectId, isInitialSyncComplete);
        }

        /// <summary>
        /// Gets the desktop connector info for DC kit.
        /// </summary>
        /// <returns>Desktop Connector Info.</returns>
        public DesktopConnectorInfo GetDesktopConnectorInfo()
        {
            var projectSubscriptionLimit = _subscriptionManager.ProjectSubscriptionLimit;
            return new DesktopConnectorInfo(projectSubscriptionLimit);
        }

        internal static ReferencedItem CreateReferencedItem(IMountedDrive drive, Melvitia.FileSystem.Common.Contracts.Currency.IReferencedItemInfoResult refItem)
        {
            // A missing ItemInfo reports NotFound with a null item; the reference id and the
            // needs-fixing flag are copied either way.
            var result = refItem.ItemInfo != null ? Result.Success : Result.NotFound;
            var item = refItem.ItemInfo?.ToVtipItem(drive);
            return new ReferencedItem(result, item, refItem.ReferenceId, refItem.NeedsFixing);
        }

        private bool IsSubscribedHubMatch(IHub hub, ISubscription subscription)
        {
            // Only subscriptions whose mapped state is Subscribed can match, so pending and
            // in-progress ones are rejected before the hub comparison.
            return SubscriptionStateToApiCurrency(subscription.State) == SubscriptionState.Subscribed && _subscriptionToProjectMapper.IsHubMatch(hub, subscription);
        }

        /// <summary>
        /// Wraps a drive so it can serve as a key. Equality uses the drive's default equality and a
        /// null drive hashes to 0, so two keys over the same drive compare equal.
        /// </summary>
        private sealed class DriveKey
        {
            public DriveKey(IMountedDrive drive)
            {
                    this.Drive = drive;
            }

            public IMountedDrive Drive { get; }

            public override int GetHashCode()
            {
                return this.Drive?.GetHashCode() ?? 0;
            }

            [SuppressMessage("Code quality", "IDE0038:Use pattern matching", Justification = "Pattern matching changes mean we don't support .Net Framework")]
            public override bool Equals(object obj)
            {
                return obj is DriveKey other && EqualityComparer<IMountedDrive>.Default.Equals(this.Drive, other.Drive);
            }
        }

        public class ReferenceInfo
        {
            public bool HasPathChanged { get; set; }

            public string ReferenceId { get; set; }
        }
    }
}
