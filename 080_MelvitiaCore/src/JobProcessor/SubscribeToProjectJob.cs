/*
 * Subscribes the job's project folder to remote changes and waits for the first sync to finish.
 * The constructor hooks the listener's sync-complete and sync-failed events to two reset events.
 * The run first waits for the virtual drive, then cancels and recreates the remote subscriber, and
 * blocks until one event or cancellation fires. After a successful sync it fetches the final
 * subscription and checks its state. It then writes log files listing long or whitespace paths,
 * and turns each file into a job message returned once the job has ended.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.JobCommands;
using Melvitia.Core.Properties;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using SyncEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using File = System.IO.File;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// Contains functionality for jobs to subscribe to projects.
    /// </summary>
    internal class SubscribeToProjectJob : Job
    {
        private readonly ISubscriptionWhitespaceChecker _subscriptionWhitespaceChecker;
        private readonly ISubscriptionLongPathChecker _subscriptionLongPathChecker;
        private readonly IRemoteFileSystem _remoteFileSystem;
        private readonly Melvitia.Common.Contracts.FileSystem.Virtual.IVirtualFileSystemLocator _virtualFileSystemLocator;
        private readonly ISyncManagerInitialSyncRunningCache _syncManagerInitialSyncRunningCache;
        private readonly ILogPathProvider _logPathProvider;
        private readonly RemoteSubscriptionListener _listener;
        /// <summary>
        /// Set by the listener's sync-complete handler; as an AutoResetEvent it stays signalled
        /// until the wait in RunJobWorkAsync consumes it, so a signal raised before the wait starts
        /// is not lost.
        /// </summary>
        private readonly AutoResetEvent _syncComplete;
        private readonly AutoResetEvent _syncFailed;
        /// <summary>
        /// Called after a successful sync with the drive type and folder id to fetch the current
        /// subscription; a null result makes the run throw.
        /// </summary>
        private readonly Func<string, FileSystemId, ISubscription> _finalSubscriptionFunc;
        private readonly IRemotePermissionsConsumer _remotePermissionsConsumer;
        /// <summary>
        /// Written by the sync-failed handler just before _syncFailed is set, so the run can read
        /// it once the wait returns index 1.
        /// </summary>
        private IFailedSyncResponse _failedSyncResponse;
        /// <summary>
        /// Filled by RunJobWorkAsync and handed out by GetJobEndedMessages.
        /// </summary>
        private readonly List<IJobMessage> _jobMessages;
        private const string longPathWarningHelpUrl = "https://help.product.example/view/CONNECT/{0}/?guid=Long_Paths_Docs_Connector";
        private const string LeadingTrailingSpacesHelpUrl = "https://help.product.example/view/CONNECT/{0}/?guid=Leading_Trailing_Spaces";

        /// <summary>
        /// The base job is built with the subscription folder path as its path and a factory that
        /// yields no child jobs; every dependency is validated before it is stored.
        /// </summary>
        public SubscribeToProjectJob(
            ObjectHash folderHash,
            ISubscription subscription,
            RemoteSubscriptionListener listener,
            IRemoteFileSystem remoteFileSystem,
            IVirtualFileSystemLocator virtualFileSystemLocator,
            Func<string, FileSystemId, ISubscription> finalSubscriptionFunc,
            ISubscriptionWhitespaceChecker subscriptionWhitespaceChecker,
            ISubscriptionLongPathChecker subscriptionLongPathChecker,
            ISyncManagerInitialSyncRunningCache syncManagerInitialSyncRunningCache,
            ILogPathProvider logPathProvider,
            IRemotePermissionsConsumer remotePermissionsConsumer)
            : base(JobFamily.Subscription, JobType.SubscribeToProject, subscription.SubscriptionFolderPath, folderHash, null, () => Array.Empty<IJob>(), subscription)
        {
            Check.IsNotNull(folderHash, nameof(folderHash));
            Check.IsNotNull(subscription, nameof(subscription));
            Check.IsNotNull(listener, nameof(listener));
            Check.IsNotNull(remoteFileSystem, nameof(remoteFileSystem));
            Check.IsNotNull(virtualFileSystemLocator, nameof(virtualFileSystemLocator));
            Check.IsNotNull(logPathProvider, nameof(logPathProvider));
            Check.IsNotNull(finalSubscriptionFunc, nameof(finalSubscriptionFunc));
            Check.IsNotNull(subscriptionWhitespaceChecker, nameof(subscriptionWhitespaceChecker));
            Check.IsNotNull(subscriptionLongPathChecker, nameof(subscriptionLongPathChecker));
            Check.IsNotNull(syncManagerInitialSyncRunningCache, nameof(syncManagerInitialSyncRunningCache));
            Check.IsNotNull(remotePermissionsConsumer, nameof(remotePermissionsConsumer));

            _listener = listener;
            _remoteFileSystem = remoteFileSystem;
            _virtualFileSystemLocator = virtualFileSystemLocator;
            _logPathProvider = logPathProvider;
            _finalSubscriptionFunc = finalSubscriptionFunc;
            _subscriptionWhitespaceChecker = subscriptionWhitespaceChecker;
            _subscriptionLongPathChecker = subscriptionLongPathChecker;
            _syncManagerInitialSyncRunningCache = syncManagerInitialSyncRunningCache;
            _remotePermissionsConsumer = remotePermissionsConsumer;

            _syncComplete = new AutoResetEvent(false);
            _syncFailed = new AutoResetEvent(false);

            // Handlers are attached here, before any subscriber exists, so events raised as soon
            // as the subscriber is created still reach the reset events.
            _listener.OnSyncComplete += (s, e) =>
            {
                _syncComplete.Set();
            };

            _listener.OnSyncFailed += (s, e) =>
            {
                // The response is stored before signalling so the waiting thread sees it.
                _failedSyncResponse = e;
                _syncFailed.Set();
            };

            _jobMessages = new List<IJobMessage>();
        }

        /// <summary>
        /// Used by both GetTitle and ToString.
        /// </summary>
        public string ProjectName => Subscription.SubscriptionName.Value;

        protected override async Task RunJobWorkAsync(CancellationToken cancellationToken)
        {
            // If the drive is not reported as mounted, the job fails with a localized expected
            // error before touching the remote subscriber.
            if (!await _virtualFileSystemLocator.WaitForMountedDrive(Subscription.DriveType, 20_000))
            {
                throw new ExpectedException(Resources.SubscriptionProjectJob_DriveNotMountedError);
            }

            // Any existing remote subscriber for this folder is cancelled and awaited before a new
            // one is created.
            var subscriptionTask = _remoteFileSystem.CancelRemoteFileSystemSubscriberAsync(Subscription.FolderId);
            await subscriptionTask.ConfigureAwait(false);

            // The folder is queued as awaiting its initial remote update before the new subscriber
            // is created.
            _syncManagerInitialSyncRunningCache.EnqueueInitialRemoteUpdate(Subscription.SubscriptionFolderPath);
            // The listener passed here is the one whose events were hooked in the constructor,
            // which is what releases the wait below.
            var resultTask = _remoteFileSystem.CreateRemoteFileSystemSubscriberAsync(Subscription.FolderIds, Subscription.SyncToken, false, _listener, _remotePermissionsConsumer);
            await resultTask.ConfigureAwait(false);

            // WaitAny has no timeout, so the job blocks until the listener raises either
            // OnSyncComplete or OnSyncFailed, or the job is cancelled. If both are already
            // signalled, WaitAny returns the lower index, so a completed sync wins over a failure.
            var waitResult = WaitHandle.WaitAny(new WaitHandle[] { _syncComplete, _syncFailed, cancellationToken.WaitHandle });
            // Index 2 is the cancellation handle; ThrowIfCancellationRequested then raises
            // OperationCanceledException.
            if (waitResult == 2)
            {
                cancellationToken.ThrowIfCancellationRequested();
            }

            if (waitResult == 1) // (_syncFailed)
            {
                // A failure without a stored response becomes an InvalidOperationException instead
                // of an expected error.
                if (_failedSyncResponse != null)
                {
                    throw new ExpectedException(_failedSyncResponse.Exception);
                }
                else
                {
                    throw new InvalidOperationException("Subscribe to project job failed to initialize without an error.");
                }
            }

            // The job's own Subscription is the object given at construction; the state check uses
            // this freshly fetched one instead.
            var subscription = _finalSubscriptionFunc(Subscription.DriveType, Subscription.FolderId)
                               ?? throw new InvalidOperationException("Subscribe to project job failed to get final subscription object");
            if (subscription.State != SubscriptionState.Subscribed)
            {
                throw new ExpectedException(Resources.SubscriptionProjectJob_SubscribeError);
            }

            var longPaths = _subscriptionLongPathChecker.GetLongPaths(Subscription.DriveType, Subscription.FolderId);

            // Add job message for long paths
            var longPathFilePath = CreateFileForUnsupportedPaths(longPaths, "subscription_longpath_");
            // An empty path means no long paths were found and no file was written, so no message
            // is added.
            if (!string.IsNullOrEmpty(longPathFilePath))
            {
                // The message text uses the fetched subscription's display name, and the written
                // list file is attached to it.
                _jobMessages?.Add(new JobMessage(
                   Resources.LongPathWarning_Title,
                   string.Format(Resources.LongPathWarning_Message, subscription.DisplaySubscriptionName),
                   Resources.LongPathWarning_Details,
                   null,
                   longPathWarningHelpUrl,
                   0,
                   Resources.TrailingWhitespaceDialogViewListText,
                   new FilePath(longPathFilePath)));
            }

            // Follows the same pattern as the long-path check, with its own file prefix and
            // whitespace dialog texts.
            var trailingWhitespacePaths = _subscriptionWhitespaceChecker.GetTrailingWhitespacePaths(Subscription.DriveType, Subscription.FolderId);

            // Add job message for trailing whitepaces
            var trailingWhiteSpacesFilePath = CreateFileForUnsupportedPaths(trailingWhitespacePaths, "subscription_whitespace_");
            if (!string.IsNullOrEmpty(trailingWhiteSpacesFilePath))
            {
                _jobMessages?.Add(new JobMessage(
                    Resources.TrailingWhitespaceDialogTitle,
                    Resources.TrailingWhitespaceDialogSubtitle,
                    Resources.TrailingWhitespaceDialogMessage,
                    null,
                    LeadingTrailingSpacesHelpUrl,
                    0,
                    Resources.TrailingWhitespaceDialogViewListText,
                    new FilePath(trailingWhiteSpacesFilePath)));
            }
        }

        /// <summary>
        /// Create a file for paths that are not supported. The paths are preceded by the subscription's parent path, name and file Id.
        /// </summary>
        private string CreateFileForUnsupportedPaths(IEnumerable<string> unsupportedPaths, string fileNamePrefix)
        {
            // Any() decides whether a file is written at all; an empty sequence returns an empty
            // string, which callers treat as nothing to report.
            if (unsupportedPaths.Any())
            {
                // The unique id is stored as Base64 of its UTF-8 bytes, for example "ab" becomes
                // bytes 0x61 0x62 and then "YWI=".
                var encodedFileId = Convert.ToBase64String(Encoding.UTF8.GetBytes(Subscription.UniqueId.Value));
                // The file name is the prefix followed by the local time as yyMMdd-HHmmssfff and
                // ".txt", placed in the log folder.
                var filePath = new FilePath(System.IO.Path.Combine(_logPathProvider.GetLogPath(), $"{fileNamePrefix}{DateTime.Now:yyMMdd-HHmmssfff}.txt"));
                var contentLines = new string[] { $"DisplayParentPath \"{Subscription.DisplayParentPath}\"", $"DisplaySubscriptionName  \"{Subscription.DisplaySubscriptionName}\"", $"DatabaseFileId {encodedFileId}" };
                // Three header lines come first, then one unsupported path per line; WriteAllLines
                // creates the file or overwrites an existing one.
                File.WriteAllLines(filePath.ToString(), contentLines.Concat(unsupportedPaths));
                return filePath;
            }
            return string.Empty;
        }

        /// <summary>
        /// Formats the localized title with the project name using the current culture.
        /// </summary>
        public override string GetTitle() => string.Format(CultureInfo.CurrentCulture, Resources.SubscribeToProjectTitle, ProjectName);
        /// <summary>
        /// Uses one static provider, shared by all instances, to choose the text for the job's
        /// current state.
        /// </summary>
        public override string GetDescription() => _descriptionProvider.GetJobText(this);

        private static readonly DescriptionProvider _descriptionProvider = new DescriptionProvider();
        /// <summary>
        /// Supplies the queued, running, completed, historical and error description strings, in
        /// that order, to the generic defaults.
        /// </summary>
        private sealed class DescriptionProvider : JobStateDescriptionProviderDefaults<SubscribeToProjectJob>
        {
            public DescriptionProvider()
                : base(Resources.SubscribeToProjectQueuedDescription,
                       Resources.SubscribeToProjectRunningDescription,
                       Resources.SubscribeToProjectCompletedDescription,
                       Resources.SubscribeToProjectHistoricalDescription,
                       Resources.SubscribeToProjectErrorDescription)
            { }
        }


        /// <summary>
        /// Lists the commands offered for this job in display order: retry, remove subscription,
        /// then support diagnostics.
        /// </summary>
        protected override IReadOnlyList<JobCommandId> GetOrderedCommandIds() =>
            new[] { JobCommandId.RetrySubscriptionError, JobCommandId.RemoveSubscriptionError, JobCommandId.SupportDiagnostics };

        public override string ToString()
        {
            // Unlike GetTitle, this text is fixed and not localized.
            return $"Subscribe to project: {ProjectName}";
        }

        /// <summary>
        /// Get job messages to show after subscription are done.
        /// </summary>
        public override IEnumerable<IJobMessage> GetJobEndedMessages()
        {
            // Returns whatever RunJobWorkAsync added; the list is empty if the run stopped early
            // or found no unsupported paths.
            return _jobMessages ?? Enumerable.Empty<IJobMessage>();
        }
    }
}
