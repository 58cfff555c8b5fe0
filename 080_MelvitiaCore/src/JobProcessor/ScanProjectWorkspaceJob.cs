/*
 * Runs an exclusive automatic scan of one subscription's folder under the drive workspace and
 * applies the result to the mounted drive. RunJobWorkAsync first waits for the drive to mount. It
 * then refuses to start, throwing ExpectedException, while initial remote updates are pending or
 * another modal activity blocks the scan workflow. Otherwise it holds the Scan modal activity for
 * the whole scan and publishes a started notification before a successful scan and a completed one
 * after it. It also records how long it waited for the activity and how long the scan took. The
 * nested providers turn job state into localized title and description text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.Drive;
using Melvitia.Core.JobCommands;
using Melvitia.Core.JobHistorian;
using Melvitia.Core.Properties;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Utils;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using MediatR;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using SyncEngine;

namespace Melvitia.Core.JobProcessor
{
    internal class ScanProjectWorkspaceJob : Job
    {
        private readonly IDriveSettings _driveSettings;
        private readonly IRemoteFileSystem _remoteFileSystem;
        private readonly IDriveSelector _driveSelector;
        private readonly IVirtualFileSystemLocator _virtualFileSystemLocator;
        private readonly ISubscription _subscription;
        private readonly ISyncManagerRemoteUpdateNotifier _syncRemoteUpdateNotifier;
        private readonly IPathsRequiringScanTracker _pathsRequiringScanTracker;
        private readonly IModalActivityReader _modalActivityReader;
        private readonly IModalActivityWriter _modalActivityWriter;
        private readonly IWorkspaceScanExceptionMapper _workspaceScanExceptionMapper;
        /// <summary>
        /// Only IsRunningAutomations is read from these settings; it decides whether the modal
        /// activity check is skipped.
        /// </summary>
        private readonly IScanProjectWorkspaceJobSettings _scanJobSettings;
        private readonly IMediator _mediator;
        private readonly ILogger _logger;

        /// <summary>
        /// Built per instance because its titles embed this job's project name; the description
        /// provider below takes no per-job input, so one static instance serves every job.
        /// </summary>
        private readonly TitleProvider _titleProvider;
        private static readonly DescriptionProvider _descriptionProvider = new DescriptionProvider();

        /// <summary>
        /// Scan project workspace job is always exclusively executed.
        /// </summary>
        public override bool AllowsParallelExecution => false;

        /// <summary>
        /// The base call derives the job path from the same workspace combination that
        /// RunJobWorkAsync uses. It builds the hash from the subscription folder id, so every job
        /// for folder id 42 carries the hash ScanProject-42.
        /// </summary>
        public ScanProjectWorkspaceJob(IDriveSettings driveSettings, IRemoteFileSystem remoteFileSystem,
            IDriveSelector driveSelector, IVirtualFileSystemLocator virtualFileSystemLocator,
            IPathsRequiringScanTracker pathsRequiringScanTracker,
            ISubscription subscription, ISyncManagerRemoteUpdateNotifier syncRemoteUpdateNotifier,
            IModalActivityReader modalActivityReader, IModalActivityWriter modalActivityWriter,
            IWorkspaceScanExceptionMapper workspaceScanExceptionMapper, IScanProjectWorkspaceJobSettings scanJobSettings,
            IMediator mediator, ILogger logger)
            : base(JobFamily.Scan, JobType.ScanProject, new FileSystemPath((string)GetWorkspacePath(driveSettings, subscription)),
                new ObjectHash($"ScanProject-{subscription.FolderId}"),
                null, () => Array.Empty<IJob>(),
                subscription)
        {
            Check.IsNotNull(driveSettings, nameof(driveSettings));
            Check.IsNotNull(remoteFileSystem, nameof(remoteFileSystem));
            Check.IsNotNull(driveSelector, nameof(driveSelector));
            Check.IsNotNull(virtualFileSystemLocator, nameof(virtualFileSystemLocator));
            Check.IsNotNull(subscription, nameof(subscription));
            Check.IsNotNull(syncRemoteUpdateNotifier, nameof(syncRemoteUpdateNotifier));
            Check.IsNotNull(pathsRequiringScanTracker, nameof(pathsRequiringScanTracker));
            Check.IsNotNull(modalActivityReader, nameof(modalActivityReader));
            Check.IsNotNull(modalActivityWriter, nameof(modalActivityWriter));
            Check.IsNotNull(workspaceScanExceptionMapper, nameof(workspaceScanExceptionMapper));
            Check.IsNotNull(scanJobSettings, nameof(scanJobSettings));
            Check.IsNotNull(mediator, nameof(mediator));
            Check.IsNotNull(logger, nameof(logger));

            _driveSettings = driveSettings;
            _remoteFileSystem = remoteFileSystem;
            _driveSelector = driveSelector;
            _virtualFileSystemLocator = virtualFileSystemLocator;
            _subscription = subscription;
            _syncRemoteUpdateNotifier = syncRemoteUpdateNotifier;
            _pathsRequiringScanTracker = pathsRequiringScanTracker;
            _modalActivityReader = modalActivityReader;
            _modalActivityWriter = modalActivityWriter;
            _workspaceScanExceptionMapper = workspaceScanExceptionMapper;
            _scanJobSettings = scanJobSettings;
            _mediator = mediator;
            // The job keeps a context logger named after this class, not the logger it was given.
            _logger = logger.CreateContextLogger(nameof(ScanProjectWorkspaceJob));

            // Captured once at construction; a later subscription rename does not change
            // ProjectName or the titles.
            ProjectName = _subscription.SubscriptionName.Value;
            _titleProvider = new TitleProvider(ProjectName);

            // Only the go-to-folder command is added here; GetOrderedCommandIds also lists retry
            // and a separator.
            AddOrUpdateCommand(new GoToFolderJobCommand(this, true));
        }

        public string ProjectName { get; }
        /// <summary>
        /// Time spent waiting for the Scan modal activity, set once the activity is acquired.
        /// </summary>
        public long ScanWaitDurationMs { get; private set; }
        /// <summary>
        /// Set in the finally block of RunJobWorkAsync, so it is written whether the scan succeeds
        /// or throws.
        /// </summary>
        public long ScanDurationMs { get; private set; }

        public override string GetDescription()
        {
            return _descriptionProvider.GetJobText(this);
        }

        public override string GetTitle()
        {
            return _titleProvider.GetJobText(this);
        }

        public override string ToString()
        {
            return $"Scan of project: {ProjectName}";
        }

        /// <summary>
        /// Returns no historical record for this job.
        /// </summary>
        public override IHistoricalJob? Archive()
        {
            return null;
        }

        /// <summary>
        /// Fixes the display order of the commands: retry first, then a separator, then go to
        /// folder.
        /// </summary>
        protected override IReadOnlyList<JobCommandId> GetOrderedCommandIds()
        {
            return new[]
            {
                JobCommandId.RetryScanError,
                JobCommandId.Separator,
                JobCommandId.GoToFolder,
            };
        }

        public override JobAnalyticsData GetAnalytics(bool isStart)
        {
            return new JobAnalyticsData("Scan Project", _remoteFileSystem.RemoteFileSystemType);
        }

        protected override async Task RunJobWorkAsync(CancellationToken cancellationToken)
        {
            // A false result from the wait ends the job with a drive-not-mounted ExpectedException
            // before any scan state is touched.
            if (!await _virtualFileSystemLocator.WaitForMountedDrive(_subscription.DriveType, 20000)
                    .ConfigureAwait(false))
            {
                throw new ExpectedException(Melvitia.Core.Properties.Resources.ScanProjectJob_DriveNotMountedError);
            }

            // Recomputed here with the same helper the constructor used for the job path.
            var projectPath = GetWorkspacePath(_driveSettings, _subscription);

            // find the local drive corresponding with the project path
            Melvitia.VirtualFileSystem.Contracts.IMountedDrive mountedDrive = _driveSelector.FindDriveByPath(projectPath);

            // This source is linked to the job's cancellationToken, so cancelling the job cancels the scan.
            using (var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                // Scanning before the first remote updates have arrived is refused, with one retry
                // and Minor severity.
                if (_syncRemoteUpdateNotifier.AreInitialUpdatesPending(_subscription.SubscriptionFolderPath))
                {
                    throw new ExpectedException(
                        Melvitia.Core.Properties.Resources.ScanProjectJob_InitialSyncPendingError,
                        retries: RetryOption.OneRetry,
                        level: Melvitia.Common.Contracts.Interfaces.SeverityLevel.Minor);
                }

                // When automations are running, the modal activity check below is skipped
                // entirely.
                var bypassActivityCheck = _scanJobSettings.IsRunningAutomations;
                if (!bypassActivityCheck && !_modalActivityReader.CanExecuteWorkflow(WorkflowIds.Scan, _subscription))
                {
                    // If the troubleshooter is running, the user sees the troubleshooter message;
                    // any other blocking activity gets the generic message. Both are thrown with
                    // one retry and Major severity.
                    var message = _modalActivityReader.IsActivityRunning(ModalActivityIds.Troubleshoot, null)
                        ? Melvitia.Core.Properties.Resources.ScanProjectJob_BlockedByTroubleshooter
                        : Melvitia.Core.Properties.Resources.ScanProjectJob_BlockedByOtherActivity;

                    throw new ExpectedException(message,
                        retries: RetryOption.OneRetry,
                        level: Melvitia.Common.Contracts.Interfaces.SeverityLevel.Major);
                }

                // This first stopwatch measures only the wait for the modal activity. If acquiring
                // the activity throws, the finally block stops this same stopwatch, so
                // ScanDurationMs then holds the wait time.
                var sw = System.Diagnostics.Stopwatch.StartNew();
                IWorkspaceScanResult? workspaceScanResult = null;
                try
                {
                    // The returned handle is held until the scan and apply steps finish, so the
                    // Scan activity stays in force for both.
                    using (await _modalActivityWriter.StartModalActivityBlockingAsync(ModalActivityIds.Scan, _subscription).ConfigureAwait(false))
                    {
                        sw.Stop();
                        ScanWaitDurationMs = sw.ElapsedMilliseconds;

                        // Restarted so that ScanDurationMs covers only the work done while the
                        // activity is held.
                        sw = System.Diagnostics.Stopwatch.StartNew();
                        await _mediator.Publish(new AutomaticScanStarted(_subscription.SubscriptionFolderPath)).ConfigureAwait(false);
                        // Numbers are formatted with the invariant culture so the telemetry values
                        // do not vary with the user's locale. file.count enumerates
                        // AllChangedPaths at this moment, so it reflects the tracker before the
                        // scan.
                        KeyValuePair<string, string>[] analyticTags = new[]
                        {
                            new KeyValuePair<string, string>("subscription.path", projectPath.Value),
                            new KeyValuePair<string, string>("project.name", _subscription.DisplaySubscriptionName),
                            new KeyValuePair<string, string>("scan.wait_duration_ms", ScanWaitDurationMs.ToString(CultureInfo.InvariantCulture)),
                            new KeyValuePair<string, string>("file.count", _pathsRequiringScanTracker.AllChangedPaths.Count().ToString(CultureInfo.InvariantCulture)),
                        };
                        // The performance log is disposed after both the scan and the apply step,
                        // so its timing spans the two.
                        using (var _ = _logger.CreatePerformanceLog(LogType.Information, Tags.Telemetry,
                                   System.Diagnostics.ActivityKind.Internal, analyticTags,
                                   "ScanProjectWorkspaceJob.ScanWorkspace"))
                        {
                            // Only the scan receives the linked token; the apply step below is
                            // called without one.
                            workspaceScanResult = await mountedDrive.ScanWorkspaceAsync(ScanSource.Automatic, projectPath,
                                _pathsRequiringScanTracker,
                                cancellationTokenSource.Token).ConfigureAwait(false);
                            // Applies the result just produced, using the same project path and
                            // tracker that the scan used.
                            await mountedDrive.ApplyWorkspaceScanResultAsync(
                                projectPath,
                                _pathsRequiringScanTracker,
                                workspaceScanResult
                            ).ConfigureAwait(false);
                        }
                        // Published only on the success path; an exception from the scan or apply
                        // step skips it.
                        await _mediator.Publish(new AutomaticScanCompleted(_subscription.SubscriptionFolderPath));
                        
                        // The finally block below still runs after this return and records
                        // ScanDurationMs.
                        return;
                    }
                }
                catch (Exception e)
                {
                    // The mapper either returns a different exception or the original one.
                    var mapped = _workspaceScanExceptionMapper.MapToExpectedException(e);
                    // A different object means the failure was translated, so that exception is
                    // thrown in its place.
                    if (!ReferenceEquals(mapped, e))
                    {
                        throw mapped;
                    }
                    // The same object is rethrown with a bare throw, which keeps its original
                    // stack trace.
                    throw;
                }
                finally
                {
                    sw.Stop();
                    ScanDurationMs = sw.ElapsedMilliseconds;
                }
            }
        }

        [SuppressMessage("Path", "DOC2000:Potential path parameter name difference with documentation.", Justification = "Known issue, cannot be resolved")]
        private static FolderPath GetWorkspacePath(IDriveSettings driveSettings, ISubscription subscription)
        {
            // Combines the workspace location with the subscription folder path, for example
            // C:\Work and Proj\A give C:\Work\Proj\A. If the subscription path is rooted,
            // Path.Combine returns it unchanged.
            return new FolderPath(System.IO.Path.Combine((string)driveSettings.WorkspaceLocation, (string)subscription.SubscriptionFolderPath));
        }

        private sealed class DescriptionProvider : JobStateDescriptionProviderDefaults<ScanProjectWorkspaceJob>
        {
            /// <summary>
            /// The arguments map job states to resource texts in the order the base type expects;
            /// the completed description resource is passed in two consecutive positions.
            /// </summary>
            public DescriptionProvider() : base(
                Melvitia.Core.Properties.Resources.ScanProjectJobQueuedDescription,
                Melvitia.Core.Properties.Resources.ScanProjectJobRunningDescription,
                Melvitia.Core.Properties.Resources.ScanProjectJobCompletedTitleDescription,
                Melvitia.Core.Properties.Resources.ScanProjectJobCompletedTitleDescription,
                Melvitia.Core.Properties.Resources.ScanProjectJobErrorDescription)
            {
            }
        }

        /// <summary>
        /// Formats each state's title resource with the project name captured at construction,
        /// using the current culture; the job argument is not consulted.
        /// </summary>
        new sealed class TitleProvider : JobStateTextProvider<ScanProjectWorkspaceJob>
        {
            private readonly string _projectName;

            public TitleProvider(string projectName)
            {
                _projectName = projectName;
            }
            protected override string GetQueuedText(ScanProjectWorkspaceJob job)
            {
                return string.Format(CultureInfo.CurrentCulture, Melvitia.Core.Properties.Resources.ScanProjectJobQueuedTitle, _projectName);
            }

            protected override string GetRunningText(ScanProjectWorkspaceJob job)
            {
                return string.Format(CultureInfo.CurrentCulture, Melvitia.Core.Properties.Resources.ScanProjectJobRunningTitle, _projectName);
            }

            protected override string GetErrorText(ScanProjectWorkspaceJob job)
            {
                return string.Format(CultureInfo.CurrentCulture, Melvitia.Core.Properties.Resources.ScanProjectJobErrorTitle, _projectName);
            }

            protected override string GetCompleteText(ScanProjectWorkspaceJob job)
            {
                return string.Format(CultureInfo.CurrentCulture, Melvitia.Core.Properties.Resources.ScanProjectJobCompletedTitle, _projectName);
            }
            /// <summary>
            /// A fatal state shows the same title as an error state.
            /// </summary>
            protected override string GetFatalText(ScanProjectWorkspaceJob job)
            {
                    return GetErrorText(job);
            }
        }
    }
}
