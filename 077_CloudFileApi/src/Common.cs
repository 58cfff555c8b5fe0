using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using CloudFileApi.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.IO;
using Vanara.PInvoke;

using static Vanara.PInvoke.CldApi;

namespace CloudFileApi
{
    /// <summary>
    /// Acts as the abstract base for file system notifications.
    /// Stores the path, name, and timestamp of the notification.
    /// </summary>
    internal abstract record FileSystemNotification
        : IFileSystemNotification
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemNotification"/> class.
        /// </summary>
        /// <param name="CreationTickCount">The tick count when this instance was created.</param>
        /// <param name="Path">The file path.</param>
        /// <param name="Name">The file name.</param>
        /// <param name="FileId">The Cloud Files file ID (should be valid during file notifications).</param>
        /// <param name="ProcessInfo">Information about the process that generated the notification.</param>
        protected FileSystemNotification(
            ulong CreationTickCount,
            string Path,
            string Name,
            long FileId,
            Melvitia.Common.Contracts.Currency.ProcessInfo ProcessInfo)
        {
            this.CreationTickCount = CreationTickCount;
            this.Path = Path;
            this.Name = Name;
            this.FileId = FileId;
            this.ProcessInfo = ProcessInfo;
        }

        /// <summary>
        /// The tick count when this instance was created.
        /// </summary>
        public ulong CreationTickCount { get; init; }

        /// <summary>
        /// The file path.
        /// </summary>
        public string Path { get; init; }

        /// <summary>
        /// The file name.
        /// </summary>
        public string Name { get; init; }

        /// <summary>
        /// The Cloud Files file ID.
        /// </summary>
        public long FileId { get; init; }

        /// <summary>
        /// Information about the process that generated the notification.
        /// </summary>
        public Melvitia.Common.Contracts.Currency.ProcessInfo ProcessInfo { get; init; }

        /// <inheritdoc />
        public override string ToString()
        {
            // This output is meant for diagnostics. It shows the concrete record type, the path
            // and the file ID.
            return $"{GetType().Name} => {Path} (FileId = {FileId})";
        }
    }

    /// <summary>
    /// Extension methods for <see cref="IFileSystemNotification"/>.
    /// </summary>
    internal static class FileSystemNotificationExtensionMethods
    {
        /// <summary>
        /// Determines whether a specified instance has a matching file ID as this one.
        /// </summary>
        /// <param name="notification">The instance to test.</param>
        /// <param name="otherNotification">The other instance to test.</param>
        /// <returns>Whether the <see cref="IFileSystemNotification.FileId"/> properties are equal.</returns>
        public static bool HasMatchingFileId(this IFileSystemNotification notification, IFileSystemNotification otherNotification) =>
            notification.FileId == otherNotification.FileId;
    }

    /// <summary>
    /// Factory for creating instances implementing <see cref="IFileSystemNotification"/>.
    /// </summary>
    /// <seealso cref="IFileSystemNotificationFactory" />
    internal sealed class FileSystemNotificationFactory
        : IFileSystemNotificationFactory
    {
        /// <summary>
        /// The Windows API wrappers.
        /// </summary>
        private readonly IKernel32 _kernel32;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemNotificationFactory"/> class.
        /// </summary>
        /// <param name="kernel32">The Windows API wrappers.</param>
        /// <exception cref="System.ArgumentNullException">If an argument was <see langword="null"/>.</exception>
        public FileSystemNotificationFactory(IKernel32 kernel32)
        {
            _kernel32 = kernel32 ?? throw new ArgumentNullException(nameof(kernel32));
        }

        /// <summary>
        /// Current tick count.
        /// </summary>
        private ulong CurrentTickCount => _kernel32.GetTickCount64();

        /// <inheritdoc/>
        public IClosedFileSystemNotification CreateClosedFileSystemNotification(
            string path,
            string name,
            long fileId,
            Melvitia.Common.Contracts.Currency.ProcessInfo processInfo) =>
                new ClosedFileSystemNotification(CurrentTickCount, path, name, fileId, processInfo);

        /// <inheritdoc />
        public ICreatedFileSystemNotification CreateCreatedFileSystemNotification(
            string path,
            string name,
            long fileId,
            Melvitia.Common.Contracts.Currency.ProcessInfo processInfo) =>
                new CreatedFileSystemNotification(CurrentTickCount, path, name, fileId, processInfo);

        /// <inheritdoc />
        public IDeletedFileSystemNotification CreateDeletedFileSystemNotification(
            string path,
            string name,
            long fileId,
            IFileSystemNotification.NotificationSource source,
            Melvitia.Common.Contracts.Currency.ProcessInfo processInfo) =>
                new DeletedFileSystemNotification(CurrentTickCount, path, name, fileId, source, processInfo);

        /// <inheritdoc />
        public IModifiedFileSystemNotification CreateModifiedFileSystemNotification(
            string path,
            string name,
            long fileId,
            bool contentChanged,
            DateTimeOffset? lastModified,
            Melvitia.Common.Contracts.Currency.ProcessInfo processInfo) =>
                new ModifiedFileSystemNotification(CurrentTickCount, path, name, fileId, contentChanged, lastModified, processInfo);

        /// <inheritdoc />
        public IMovedFileSystemNotification CreateMovedFileSystemNotification(
            string path,
            string name,
            long fileId,
            string oldPath,
            string oldName,
            long oldFileId,
            IFileSystemNotification.NotificationSource source,
            Melvitia.Common.Contracts.Currency.ProcessInfo processInfo) =>
                new MovedFileSystemNotification(CurrentTickCount, path, name, fileId, oldPath, oldName, oldFileId, source, processInfo);

        /// <inheritdoc />
        public IOpenedFileSystemNotification CreateOpenedFileSystemNotification(
            string path,
            string name,
            long fileId,
            Melvitia.Common.Contracts.Currency.ProcessInfo processInfo) =>
                new OpenedFileSystemNotification(CurrentTickCount, path, name, fileId, processInfo);
    }

    /// <summary>
    /// An ordered combined collection of associated <see cref="IFileSystemNotificationFilter"/> implementations.
    /// </summary>
    /// <seealso cref="IFileSystemNotificationFilters" />
    internal sealed class FileSystemNotificationFilters
        : IFileSystemNotificationFilters
    {
        /// <summary>
        /// The filter for duplicate modification notifications.
        /// </summary>
        private readonly IFileSystemNotificationFilter _duplicateModifyFilter;

        /// <summary>
        /// A filter for duplicate delete notifications.
        /// </summary>
        private readonly IFileSystemNotificationFilter _duplicateDeleteFilter;

        /// <summary>
        /// A filter for duplicate move notifications.
        /// </summary>
        private readonly IFileSystemNotificationFilter _duplicateMoveFilter;

        /// <summary>
        /// The collection of notifications that should be filtered.
        /// </summary>
        private readonly ConditionalWeakTable<IFileSystemNotification, object?> FilteredNotifications = new();

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemNotificationFilters"/> class.
        /// </summary>
        /// <param name="duplicateModifyFilter">The filter for duplicate modification notifications.</param>
        /// <param name="duplicateDeleteFilter">The filter for duplicate delete notifications.</param>
        /// <param name="duplicateMoveFilter">The filter for duplicate move notifications.</param>
        /// <exception cref="System.ArgumentNullException">If an argument was <see langword="null"/>.</exception>
        public FileSystemNotificationFilters(
            IFileSystemNotificationFilter duplicateModifyFilter,
            IFileSystemNotificationFilter duplicateDeleteFilter,
            IFileSystemNotificationFilter duplicateMoveFilter)
        {
            _duplicateModifyFilter = duplicateModifyFilter ?? throw new ArgumentNullException(nameof(duplicateModifyFilter));
            _duplicateDeleteFilter = duplicateDeleteFilter ?? throw new ArgumentNullException(nameof(duplicateDeleteFilter));
            _duplicateMoveFilter = duplicateMoveFilter ?? throw new ArgumentNullException(nameof(duplicateMoveFilter));
        }

        /// <inheritdoc />
        public async Task<bool> ShouldFilterAsync(IFileSystemNotification notification)
        {
            // A notification may already have been marked as filtered when it was found as a match
            // for an earlier notification. Such a notification is dropped without running the
            // filters again.
            if (IsFilteredNotification(notification))
            {
                return true;
            }

            // Running the filters can mark both this notification and later queued notifications
            // that match it. The marks are kept so those later notifications are dropped when
            // their turn comes.
            await FilterNotificationsAsync(notification).ConfigureAwait(false);

            // The check is repeated because the filters may have just marked this notification
            // itself.
            return IsFilteredNotification(notification);
        }

        /// <summary>
        /// Determines whether the specified notification is one that should be filtered.
        /// </summary>
        /// <param name="notification">The notification to check.</param>
        /// <returns>Whether the specified notification is one that should be filtered.</returns>
        private bool IsFilteredNotification(IFileSystemNotification notification) =>
            FilteredNotifications.TryGetValue(notification, out _);

        /// <summary>
        /// Adds the filtered notification if it is not already in the list.
        /// </summary>
        /// <param name="notification">The notification to add.</param>
        private void AddFilteredNotification(IFileSystemNotification notification)
        {
            // ConditionalWeakTable.Add throws if the key is already present, so the key is checked
            // first. Otherwise a notification matched by two filters would throw.
            if (!FilteredNotifications.TryGetValue(notification, out _))
            {
                // The table holds its keys weakly, so a mark disappears once the notification is
                // no longer referenced, and marks do not pile up over time. The null value is
                // unused; only the presence of the key matters.
                FilteredNotifications.Add(notification, null);
            }
        }

        /// <summary>
        /// Adds a collection of filtered notifications.
        /// </summary>
        /// <param name="notifications">The filtered notifications.</param>
        private void AddFilteredNotifications(IEnumerable<IFileSystemNotification> notifications)
        {
            foreach (var notification in notifications)
            {
                AddFilteredNotification(notification);
            }
        }

        /// <summary>
        /// Filters any notifications from the internal notification queue that should be filtered from the queue.
        /// </summary>
        /// <param name="notification">The notification being processed.</param>
        private Task FilterNotificationsAsync(IFileSystemNotification notification)
        {
            // The ordering of these filters is important
            return FilterNotificationsUsingFiltersInOrderAsync(
                notification,
                _duplicateModifyFilter,
                _duplicateDeleteFilter,
                _duplicateMoveFilter);
        }

        /// <summary>
        /// Filters any notifications in the internal notification queue of the provided notification.
        /// It applies the filters in the order they are defined in this method.
        /// </summary>
        /// <param name="notification">The notification being processed.</param>
        /// <param name="filters">
        /// The filters to apply (in order).
        /// The order of the collection and queue are related.
        /// </param>
        private async Task FilterNotificationsUsingFiltersInOrderAsync(
            IFileSystemNotification notification,
            params IFileSystemNotificationFilter[] filters)
        {
            // The filters run one after another, and each is awaited before the next starts. Later
            // filters therefore see the notifications that earlier filters have marked.
            foreach (var filter in filters)
            {
                await FilterAsync(filter, notification).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Filters notifications using the specified filter.
        /// </summary>
        /// <param name="filter">The filter being processed.</param>
        /// <param name="notification">Notification being processed.</param>
        private async Task<bool> FilterAsync(IFileSystemNotificationFilter filter, IFileSystemNotification notification)
        {
            // The result is tested with Any() and then enumerated again when the notifications are
            // added. A lazily built sequence is therefore evaluated twice.
            var notifications = await filter.GetNotificationsThatShouldBeFilteredAsync(notification);

            // If no notifications should be filtered then forget about it...
            if (!notifications.Any())
            {
                return false;
            }

            AddFilteredNotifications(notifications);

            return true;
        }
    }

    /// <summary>
    /// Factory for creating <see cref="IFileSystemNotificationFilters"/> implementations.
    /// </summary>
    internal sealed class FileSystemNotificationFiltersFactory
        : IFileSystemNotificationFiltersFactory
    {
        /// <summary>
        /// The virtual sync roots.
        /// </summary>
        private readonly IVirtualSyncRoots _virtualSyncRoots;

        /// <summary>
        /// The Windows API wrappers.
        /// </summary>
        private readonly IKernel32 _kernel32;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemNotificationFiltersFactory"/> class.
        /// </summary>
        /// <param name="virtualSyncRoots">The virtual sync roots.</param>
        /// <param name="kernel32">The Windows API wrappers.</param>
        /// <exception cref="System.ArgumentNullException">If an argument was <see langword="null"/>.</exception>
        public FileSystemNotificationFiltersFactory(
            IVirtualSyncRoots virtualSyncRoots,
            IKernel32 kernel32)
        {
            _virtualSyncRoots = virtualSyncRoots ?? throw new ArgumentNullException(nameof(virtualSyncRoots));
            _kernel32 = kernel32 ?? throw new ArgumentNullException(nameof(kernel32));
        }

        /// <inheritdoc />
        public IFileSystemNotificationFilters CreateFileSystemNotificationFilters(
            IEnumerable<IFileSystemNotification> queuedNotifications)
        {
            var filterUtilities = new FileSystemNotificationFilterUtilities(queuedNotifications, _kernel32);

            // The three filters share one utilities instance, so they all look ahead into the same
            // queue with the same time window.
            var duplicateModifyFilter = new DuplicateModifiedNotificationFilter(filterUtilities);
            var duplicateDeleteFilter = new DuplicateDeletesNotificationFilter(filterUtilities);
            var duplicateMoveFilter = new DuplicateMovesNotificationFilter(filterUtilities, _virtualSyncRoots);

            return new FileSystemNotificationFilters(
                duplicateModifyFilter,
                duplicateDeleteFilter,
                duplicateMoveFilter);
        }
    }

    /// <summary>
    /// Utilities to aid the file system notification filter implementations in the process of determining whether a notification should be filtered or not.
    /// </summary>
    internal sealed class FileSystemNotificationFilterUtilities
        : IFileSystemNotificationFilterUtilities
    {
        /// <summary>
        /// The maximum amount of time, in milliseconds, to look ahead at the queued notifications.
        /// </summary>
        private const int _lookAheadMaxTimeMs = 500;

        /// <summary>
        /// The Windows API wrappers.
        /// </summary>
        private readonly IKernel32 _kernel32;

        /// <inheritdoc />
        public IEnumerable<IFileSystemNotification> QueuedNotifications { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemNotificationFilterUtilities"/> class.
        /// </summary>
        /// <param name="queuedNotifications">The queued notifications.</param>
        /// <param name="kernel32">The Windows API wrappers.</param>
        /// <exception cref="System.ArgumentNullException">If an argument was <see langword="null"/>.</exception>
        public FileSystemNotificationFilterUtilities(
            IEnumerable<IFileSystemNotification> queuedNotifications,
            IKernel32 kernel32)
        {
            QueuedNotifications = queuedNotifications ?? throw new ArgumentNullException(nameof(queuedNotifications));
            _kernel32 = kernel32 ?? throw new ArgumentNullException(nameof(kernel32));
        }

        /// <inheritdoc />
        public Task<IEnumerable<IFileSystemNotification>> FilterMatchingNotificationsAsync(
            IFileSystemNotification notification,
            Predicate<IFileSystemNotification> notificationQualifiesPredicate,
            Func<IFileSystemNotification, IFileSystemNotification?> findMatchFunc)
        {
            // This adapts a function that finds a single match to the collection form. A null
            // match becomes an empty sequence, which the loop treats as "no match yet."
            return FilterMatchingNotificationsAsync(notification, notificationQualifiesPredicate,
                e =>
                {
                    var match = findMatchFunc(e);
                    return match != null
                        ? new[] { match }
                        : Enumerable.Empty<IFileSystemNotification>();
                });
        }

        /// <inheritdoc />
        public async Task<IEnumerable<IFileSystemNotification>> FilterMatchingNotificationsAsync(
            IFileSystemNotification notification,
            Predicate<IFileSystemNotification> notificationQualifiesPredicate,
            Func<IFileSystemNotification, IEnumerable<IFileSystemNotification>> findMatchFunc)
        {
            // A notification that is not of the kind this filter handles returns immediately and
            // never waits.
            if (!notificationQualifiesPredicate(notification))
            {
                return Enumerable.Empty<IFileSystemNotification>();
            }

            // Can we find matching notifications either in the queued list or within the amount of time waiting at most _lookAheadMaxTimeMs?
            var notificationCreationTime = notification.CreationTickCount;

            // The loop exits only when a match is found or the look-ahead window has passed.
            // Callers therefore wait up to 500 ms, or somewhat longer with timer granularity, for
            // each qualifying notification that has no match.
            while (true)
            {
                // The match function is called again on every pass, so notifications enqueued
                // while this loop is waiting can still be found as matches. QueuedNotifications is
                // the live serial queue, not a copy taken when this object was built.
                var matches = findMatchFunc(notification);

                if (matches.Any())
                {
                    return matches;
                }

                // The tick values come from GetTickCount64 (milliseconds since boot) on the same
                // clock, so the subtraction gives the notification's age. The wait is measured
                // from when the notification was created, not from when filtering started. A
                // notification that sat in the queue for 500 ms or more gets only one match
                // attempt and no waiting. Example: created at tick 10000 and first checked at
                // 10300, it is rechecked about every millisecond until tick 10500.
                if (_kernel32.GetTickCount64() - notificationCreationTime >= _lookAheadMaxTimeMs)
                {
                    return Enumerable.Empty<IFileSystemNotification>();
                }

                // This yields for about a millisecond (in practice the timer resolution may make
                // it longer) so that other notifications can be enqueued before the next lookup.
                // The serial queue does not move on to the next notification until this method
                // returns.
                await Task.Delay(1).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Processes instances of a <see cref="IFileSystemNotification"/> implementation.
    /// </summary>
    /// <seealso cref="IFileSystemNotificationProcessor" />
    internal sealed class FileSystemNotificationProcessor
        : IFileSystemNotificationProcessor
    {
        public event Action<IFileSystemNotification>? ProcessingNotification;

        /// <summary>
        /// The logger.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// The file system dispatcher.
        /// </summary>
        private readonly IFileSystemDispatch _dispatcher;

        /// <summary>
        /// The filters being used to filter notifications.
        /// </summary>
        private readonly IFileSystemNotificationFilters _filters;

        /// <summary>
        /// The serial queue that will be processing file system notifications.
        /// </summary>
        private readonly ISerialTaskQueue<IFileSystemNotification> _queue;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemNotificationProcessor"/> class.
        /// </summary>
        /// <param name="serialTaskQueueFactory">The serial task queue factory.</param>
        /// <param name="localActivityTracker">Tracker of <see cref="IDisposable"/> instances that represent a local activity something is doing.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="filtersFactory">Factory for creating <see cref="IFileSystemNotificationFilters"/> implementations.</param>
        /// <param name="logger">The logger.</param>
        public FileSystemNotificationProcessor(
            ISerialTaskQueueFactory serialTaskQueueFactory,
            ILocalActivityTracker localActivityTracker,
            IFileSystemDispatch dispatcher,
            IFileSystemNotificationFiltersFactory filtersFactory,
            ILogger logger)
        {
            Check.IsNotNull(serialTaskQueueFactory, nameof(serialTaskQueueFactory));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));

            // Each queued item is processed by ProcessFileSystemNotificationAsync, one at a time
            // and in the order it was enqueued.
            _queue = serialTaskQueueFactory.CreateSerialTaskQueue<IFileSystemNotification>(
                ProcessFileSystemNotificationAsync, localActivityTracker.CreateLocalActivity);

            // The queue itself is passed as the sequence of queued notifications, so the filters
            // look ahead into notifications that have not been processed yet.
            _filters = filtersFactory.CreateFileSystemNotificationFilters(_queue);
        }

        /// <summary>
        /// Processes the provided file system notification.
        /// </summary>
        /// <param name="notification">The notification.</param>
        private async Task ProcessFileSystemNotificationAsync(IFileSystemNotification notification)
        {
            // A filtered notification is neither logged as processed, nor raised through
            // ProcessingNotification, nor dispatched.
            if (await _filters.ShouldFilterAsync(notification).ConfigureAwait(false))
            {
                return;
            }

            await ProcessFileSystemNotificationInternalAsync(notification).ConfigureAwait(false);
        }

        /// <summary>
        /// Processes the provided file system notification. It is assumed that whether to filter the notification or not has already been determined.
        /// </summary>
        /// <param name="notification">The notification.</param>
        private async Task ProcessFileSystemNotificationInternalAsync(IFileSystemNotification notification)
        {
            LogNotification("Processing", notification);

            // Subscribers run synchronously, before dispatch and outside the try block. An
            // exception thrown by a handler is therefore not caught here.
            ProcessingNotification?.Invoke(notification);

            try
            {
                await _dispatcher.NotifyFilesystemChangedAsync(notification).ConfigureAwait(false);
            }
            catch (Exception ex) when(!ExceptionUtils.IsKnownProgrammingException(ex))
            {
                _logger.Log(
                    LogType.Debug,
                    default(string[]),
                    default(Dictionary<string, string>),
                    ex,
                    "Exception occurred while handling a `{Name}` notification for `{Path}`.",
                    notification.GetType().Name, notification.Path);
            }
        }

        /// <inheritdoc/>
        public void Start()
        {
            _queue.Start();
        }

        /// <inheritdoc/>
        public void Stop()
        {
            // Stopping flushes the remaining notifications and waits for them to finish. It can
            // therefore block for up to the look-ahead window for each pending notification.
            _queue.Stop(flushRemaining: true, shouldWaitForCompletion: true);
        }

        /// <inheritdoc/>
        public void EnqueueNotification(IFileSystemNotification notification)
        {
            // The notification is logged before it is enqueued, so every received notification
            // appears in the log even if it is later filtered.
            LogNotification("Queue", notification);
            _queue.Enqueue(notification);
        }

        /// <summary>
        /// Logs the notification via the logger.
        /// </summary>
        private void LogNotification(
            string prefix,
            IFileSystemNotification notification)
        {
            var (template, properties) = LoggingNotificationString(notification);

            _logger.Log(
                LogType.Debug,
                Tags.FileSystemNotifications,
                null,
                $"{prefix}: " + template,
                properties);
        }

        /// <summary>
        /// Converts the notification into a logging friendly string.
        /// </summary>
        /// <param name="notification">The notification.</param>
        private static (string template, object[] properties) LoggingNotificationString(IFileSystemNotification notification)
        {
            // Each case has its own interface. A notification type that matches none of them
            // throws, which also makes logging fail for both queueing and processing.
            switch (notification)
            {
                case ICreatedFileSystemNotification created:
                    return ("Created {Path}", new object[] {created.Path});

                case IModifiedFileSystemNotification modified:
                    return ("Modified (ContentChanged: {ContentChanged}) {Path}", new object[] { modified.ContentChanged, notification.Path});

                case IMovedFileSystemNotification moved:
                    return ("Moved (Source: {Source}) from {FromPath} to {ToPath}", new object[] { moved.Source, moved.OldPath, moved.Path });

                case IDeletedFileSystemNotification deleted:
                    return ("Deleted (Source: {Source}) {Path}", new object[] { deleted.Source, deleted.Path });

                case IOpenedFileSystemNotification opened:
                    return ("Opened {Path}", new object[] { opened.Path });

                case IClosedFileSystemNotification closed:
                    return ("Closed {Path}", new object[] { closed.Path });

                default:
                    throw new InvalidOperationException($"Unknown notification type: {notification.GetType().Name}");
            }
        }
    }

    /// <summary>
    /// Utility methods for file system operations.
    /// </summary>
    internal sealed class FileSystemUtils
        : IFileSystemUtils
    {
        /// <inheritdoc/>
        public IOverlappedAsync CreateOverlappedAsync(
            Microsoft.Win32.SafeHandles.SafeFileHandle safeFileHandle,
            Func<IntPtr, HRESULT> overlappedFunc,
            CancellationToken ct)
        {
            return new OverlappedAsync(safeFileHandle, overlappedFunc, ct);
        }
    }
}
