/*
 * Keeps a home screen activity list for one drive in step with the job processor and the job
 * historian. Error, warning, running, queued and historical jobs go into five binding lists, which
 * a CompositeCollection shows in that order. Events from the job processor, historian, sync
 * status, system status, attention and subscription sources are moved onto the UI thread. There
 * they edit the lists or rebuild an immutable ActivityDisplaySummary, either directly or coalesced
 * through BinaryGate instances. SetJobsFromModel rebuilds the live lists from the full job set,
 * while JobStarted and JobEnded move single rows between the queued, running and error lists,
 * found through dictionaries keyed by JobValueId. Storage failures go through shared helpers that
 * log them and raise StorageExceptionOccurred for the owning dialog.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Common.Logging;
using Autodesk.Common.Windows.Imaging;
using Autodesk.Extensions;
using Autodesk.IDSDK;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Controls.ToolbarControl;
using Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay.JobContextMenu;
using Melvitia.Applications.Tray.Dialogs.HomeScreen.AttentionNotification;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Dialogs.UploadWizard;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Presenters.JobContextMenuPresenters;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.AttentionManager;
using Melvitia.Core.JobCommands;
using Melvitia.Core.JobHistorian;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Wpf;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using WindowsExtensionMethods = Melvitia.Common.Utilities.ExtensionMethods.WindowsExtensionMethods;


namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
  /// <summary>
  /// Serves one drive, named by DriveId. Jobs are matched to it by comparing drive types, so every
  /// list and count covers jobs of this drive's type only.
  /// </summary>
  internal class ActivityDisplayViewModel : NotifyPropertyChangedBase, IActivityDisplayViewModel, IAnalyzableViewModel, IDisposable
  {
    /// <summary>
    /// Collaborators passed to the constructor, which checks each one for null and never reassigns
    /// it.
    /// </summary>
    private readonly IJobProcessor _jobProcessor;
    private readonly IUserInterfaceContext _userInterfaceContext;
    private readonly IJobHistorian _jobHistorian;
    private readonly ISubscriptionManager _subscriptionManager;
    private readonly ILoginManager _loginManager;
    private readonly ISyncStatusEnabled _syncStatusEnabled;
    private readonly IShowUrlCommandFactory _showUrlCommandFactory;
    private readonly IAttentionManager _attentionManager;
    private readonly ISystemStatusEvents _systemStatusEvents;
    private readonly IFileIconRetriever _fileIconRetriever;
    private readonly ILogger _logger;

    /// <summary>
    /// Replaced as a whole by UpdateActivityScreenSummary on every refresh. The constructor
    /// requires it to be non-null once the UI-thread setup has run.
    /// </summary>
    private ActivityDisplaySummary _activityDisplaySummary;
    /// <summary>
    /// Set in SetJobsFromModel and lowered in JobEnded. Example: transfers of 300 and 200 bytes
    /// give 500; when the 300-byte running transfer ends, it becomes 200.
    /// </summary>
    private long _bytesRemaining;
    /// <summary>
    /// Backing fields for RetryEnabled and RetryVisible. TurnOnRetryButtonIfApplicable and
    /// DisabelRetryButton set them.
    /// </summary>
    private bool _retryEnabled;
    private bool _retryVisible;

    // Historical jobs are managed as a sliding window relative to the current time, with the administrator
    // configurable display duration indicating the window width, and the administrator configurable cleanup
    // period indicating when to purge the history tail.
    // Expected normal reasonable configurations ...
    // duration > cleanup (display duration exceeds cleanup period => clean outside of the duration window)
    // duration < cleanup (display duration less than cleanup period => clean trailing outside of duration window)
    private readonly TimeSpan _historyDisplayDuration;
    /// <summary>
    /// Example: with a 10-minute period and the last cleanup at 11:50, a historical job added at
    /// 11:58 skips cleanup and one added at 12:01 runs it. Because the last cleanup time starts at
    /// DateTime.MinValue, the first added job always triggers cleanup.
    /// </summary>
    private readonly TimeSpan _historyDisplayCleanupPeriod;

    // Remember last time so we can periodically cleanup old records
    private DateTime _lastDisplayCleanupTime = DateTime.MinValue;

    // Coalescing caps the CPU impact when events come rapidly (batch progress stream, sync trigger
    // burst) by deferring work to a single dispatcher turn.
    private readonly BinaryGate _setJobsGate = new BinaryGate();
    /// <summary>
    /// Each kind of deferred work has its own gate. The processor status, sync-enabled and
    /// attention handlers all share the summary gate, so a burst across those sources collapses
    /// into a single summary rebuild.
    /// </summary>
    private readonly BinaryGate _updateSummaryGate = new BinaryGate();
    private readonly BinaryGate _setSystemStatusGate = new BinaryGate();

    /// <summary>
    /// These dictionaries map a job's JobValueId to the row already shown for it. JobStarted and
    /// JobEnded use the running and queued maps to find the exact row to remove. SetJobsFromModel
    /// clears them along with the lists and uses them to skip duplicates.
    /// </summary>
    private readonly Dictionary<JobValueId, RunningDisplayJob> _runningJobMapping = new Dictionary<JobValueId, RunningDisplayJob>();
    private readonly Dictionary<JobValueId, QueuedDisplayJob> _queuedJobMapping = new Dictionary<JobValueId, QueuedDisplayJob>();
    /// <summary>
    /// Filled only by AddErrorOrWarningJob. A job lands in exactly one of these two maps, depending
    /// on its severity.
    /// </summary>
    private readonly Dictionary<JobValueId, ErrorDisplayJob> _errorJobMapping = new Dictionary<JobValueId, ErrorDisplayJob>();
    private readonly Dictionary<JobValueId, WarningDisplayJob> _warningJobMapping = new Dictionary<JobValueId, WarningDisplayJob>();

    private bool _isToolbarVisible;
    private bool _hasSubscriptions;

    // Latest value from SystemStatusMessageChanged, applied on the UI thread by the coalesced update.
    // May be null.
    private volatile string _pendingSystemStatusMessage;

    /// <summary>
    /// Not readonly because the constructor creates the lists inside the UI-thread callback rather
    /// than in its own body.
    /// </summary>
    private BindingList<RunningDisplayJob> _runningJobs;
    private BindingList<QueuedDisplayJob> _queuedJobs;
    private BindingList<WarningDisplayJob> _warningJobs;
    private BindingList<ErrorDisplayJob> _errorJobs;
    private BindingList<HistoricalDisplayJob> _historicalJobs;
    /// <summary>
    /// Created by this instance. Its AttentionStatusChanged event feeds the AttentionNeeded flag in
    /// the summary.
    /// </summary>
    private readonly AttentionNotificationDisplayViewModel _attentionNotificationDisplayViewModel;
    private readonly ToolbarViewModel _toolbarViewModel;

    /// <summary>
    /// Supplies DriveType, used for every filter, and ShortDriveName, shown in the summary.
    /// </summary>
    private readonly DriveInformation _driveInfo;

    /// <summary>
    /// Starts with an empty handler. ExecuteJobContextMenuCommand raises it before running any
    /// context menu job command.
    /// </summary>
    public event EventHandler<CommandInfoEventArgs> CommandExecuting = (a, b) => { };

    // Raised when a storage failure needs the attention of the owning dialog.
    internal event Action<StorageExceptionEventArgs> StorageExceptionOccurred;

    /// <summary>
    /// The order in which the constructor adds containers sets the on-screen order: errors,
    /// warnings, running, queued, then history.
    /// </summary>
    public CompositeCollection AllDisplayItems { get; } = new CompositeCollection();

    /// <summary>
    /// Builds the lists, runs the first job rebuild and attaches handlers synchronously on the UI
    /// thread. The null checks after that block confirm the lists and a summary exist before the
    /// constructor returns.
    /// </summary>
    internal ActivityDisplayViewModel(
      DriveInformation driveInfo,
      IJobProcessor jobProcessor,
      IUserInterfaceContext userInterfaceContext,
      IJobHistorian jobHistorian,
      ISubscriptionManager subscriptionManager,
      IEnumerable<IJobContextMenuPresenter> jobContextMenuPresenters,
      ILoginManager loginManager,
      ISyncStatusEnabled syncEnabledManager,
      IShowUrlCommandFactory showUrlCommandFactory,
      IOptions<ActivityDisplayViewModelOptions> options,
      IAttentionManager attentionManager,
      ISystemStatusEvents systemStatusEvents,
      IActivityCommandRouter activityCommandRouter,
      IDriveBranding2 driveBranding2,
      IFileIconRetriever fileIconRetriever,
      ILogger logger
    )
    {
      driveInfo.IsNotNull(nameof(driveInfo));
      jobProcessor.IsNotNull(nameof(jobProcessor));
      userInterfaceContext.IsNotNull(nameof(userInterfaceContext));
      jobHistorian.IsNotNull(nameof(jobHistorian));
      subscriptionManager.IsNotNull(nameof(subscriptionManager));
      loginManager.IsNotNull(nameof(loginManager));
      syncEnabledManager.IsNotNull(nameof(syncEnabledManager));
      showUrlCommandFactory.IsNotNull(nameof(showUrlCommandFactory));
      attentionManager.IsNotNull(nameof(attentionManager));
      activityCommandRouter.IsNotNull(nameof(activityCommandRouter));
      systemStatusEvents.IsNotNull(nameof(systemStatusEvents));
      driveBranding2.IsNotNull(nameof(driveBranding2));
      fileIconRetriever.IsNotNull(nameof(fileIconRetriever));
      logger.IsNotNull(nameof(logger));

      _driveInfo = driveInfo;
      DriveId = driveInfo.DriveId;

      _jobProcessor = jobProcessor;
      _jobHistorian = jobHistorian;
      _userInterfaceContext = userInterfaceContext;
      _subscriptionManager = subscriptionManager;
      _loginManager = loginManager;
      _syncStatusEnabled = syncEnabledManager;
      _showUrlCommandFactory = showUrlCommandFactory;
      // Both spans are read once. Zero is accepted for either. A zero duration makes the historian
      // window run from now to now, and a zero cleanup period runs cleanup on every added
      // historical job.
      _historyDisplayDuration = options.Value.DisplayDuration;
      _historyDisplayCleanupPeriod = options.Value.DisplayCleanupPeriod;
      _attentionManager = attentionManager;
      _systemStatusEvents = systemStatusEvents;
      _fileIconRetriever = fileIconRetriever;
      _logger = logger.CreateContextLogger(nameof(ActivityDisplayViewModel));

      // Each bitmap is converted on its first use in GetIcon and then shared by every row of that
      // job type.
      _subscribeBitmapSource = new Lazy<BitmapSource>(() => driveBranding2.SubscribeToProjectBitmap.ToBitmapSource());
      _unsubscribeBitmapSource = new Lazy<BitmapSource>(() => driveBranding2.UnsubscribeFromProjectBitmap.ToBitmapSource());
      _scanBitmapSource = new Lazy<BitmapSource>(() => Resources.Tray_Icon.ToBitmap().ToBitmapSource());

      _attentionNotificationDisplayViewModel = new AttentionNotificationDisplayViewModel(_userInterfaceContext, _attentionManager, logger);
      _toolbarViewModel = new ToolbarViewModel(activityCommandRouter);

      // The manager receives ExecuteJobContextMenuCommand as its callback, so each context menu
      // choice passes through CommandExecuting first.
      JobContextMenuManager = new JobContextMenuManager(ExecuteJobContextMenuCommand, jobContextMenuPresenters);
      RetryJobsCommand = new DelegateCommand<object>(RetryJobsCommandHandler);

      // The validation runs before the login handler is attached or any list is built. An
      // out-of-range option therefore leaves no subscriptions behind.
      if (_historyDisplayDuration < TimeSpan.Zero)
      {
        throw new ArgumentOutOfRangeException(nameof(options), "DisplayDuration in options must be a positive time span");
      }

      if (_historyDisplayCleanupPeriod < TimeSpan.Zero)
      {
        throw new ArgumentOutOfRangeException(nameof(options), "DisplayCleanupPeriod in options must be a positive time span");
      }

      // Attached here rather than in SubscribeEvents. UnsubscribeEvents still removes it.
      loginManager.LoginStatusChanged += LoginManager_LoginStatusChanged;

      // Binding-list mutations must happen on the UI thread.
      _userInterfaceContext.ExecuteOnUIThread(() =>
      {
        _runningJobs = new BindingList<RunningDisplayJob>();
        _queuedJobs = new BindingList<QueuedDisplayJob>();
        _errorJobs = new BindingList<ErrorDisplayJob>();
        _warningJobs = new BindingList<WarningDisplayJob>();
        _historicalJobs = new BindingList<HistoricalDisplayJob>();

        // Each binding list is wrapped in a CollectionContainer, so changes to a list show up in
        // AllDisplayItems without rebuilding it.
        AllDisplayItems.Add(new CollectionContainer {Collection = _errorJobs});
        AllDisplayItems.Add(new CollectionContainer {Collection = _warningJobs});
        AllDisplayItems.Add(new CollectionContainer {Collection = _runningJobs});
        AllDisplayItems.Add(new CollectionContainer {Collection = _queuedJobs});
        AllDisplayItems.Add(new CollectionContainer {Collection = _historicalJobs});

        // The initial rebuild and subscription state are read before SubscribeEvents attaches the
        // handlers. Any later change then arrives as an event that is handled after this block
        // finishes.
        SetJobsFromModel();
        HasSubscriptions = _subscriptionManager.HasSubscriptions();
        SubscribeEvents();
        TurnOnRetryButtonIfApplicable();
        UpdateActivityScreenSummary();
      });

      _runningJobs.GetNonNullOrThrow(nameof(_runningJobs));
      _queuedJobs.GetNonNullOrThrow(nameof(_queuedJobs));
      _errorJobs.GetNonNullOrThrow(nameof(_errorJobs));
      _warningJobs.GetNonNullOrThrow(nameof(_warningJobs));
      _historicalJobs.GetNonNullOrThrow(nameof(_historicalJobs));
      _activityDisplaySummary.GetNonNullOrThrow(nameof(_activityDisplaySummary));
    }

    /// <summary>
    /// Raises the change for IsLoggedIn so bindings read IsAuthenticated again. Signing out hides
    /// the toolbar, but signing in leaves it as it was.
    /// </summary>
    private void LoginManager_LoginStatusChanged(object sender, bool args)
    {
      InvokePropertyChangedEvent(nameof(IsLoggedIn));
      if (!IsLoggedIn)
      {
        IsToolbarVisible = false;
      }
    }

    /// <summary>
    /// Called once, from the constructor's UI-thread block, after the first rebuild.
    /// </summary>
    private void SubscribeEvents()
    {
      _jobProcessor.StatusChanged += JobProcessor_StatusChanged;
      _jobProcessor.JobsChanged += JobProcessor_JobsChanged;
      _jobProcessor.JobStarted += JobProcessor_JobStarted;
      _jobProcessor.JobEnded += JobProcessor_JobEnded;
      _jobHistorian.HistoricalJobAdded += JobHistorian_HistoricalJobAdded;
      _syncStatusEnabled.SyncEnabledChanged += SyncEnabled_StatusChanged;
      _attentionNotificationDisplayViewModel.AttentionStatusChanged += AttentionNotificationViewModel_AttentionStatusChanged;
      _systemStatusEvents.SystemStatusMessageChanged += SystemStatusEvents_SystemStatusMessageChangedHandler;
      _subscriptionManager.SubscriptionInitializationEnded += SubscriptionManager_SubscriptionStateChanged;
      _subscriptionManager.SubscriptionProcessing += SubscriptionManager_SubscriptionProcessing;
      _subscriptionManager.SubscriptionProcessed += SubscriptionManager_SubscriptionProcessed;
      _subscriptionManager.SubscriptionRemoved += SubscriptionManager_SubscriptionRemoved;
    }

    /// <summary>
    /// Removes the handlers from the job, historian, sync, system-status and subscription sources,
    /// plus the login handler the constructor attached. The attention handler is on a child view
    /// model that this instance creates and holds.
    /// </summary>
    private void UnsubscribeEvents()
    {
      _jobProcessor.StatusChanged -= JobProcessor_StatusChanged;
      _jobProcessor.JobsChanged -= JobProcessor_JobsChanged;
      _jobProcessor.JobStarted -= JobProcessor_JobStarted;
      _jobProcessor.JobEnded -= JobProcessor_JobEnded;
      _jobHistorian.HistoricalJobAdded -= JobHistorian_HistoricalJobAdded;
      _syncStatusEnabled.SyncEnabledChanged -= SyncEnabled_StatusChanged;
      _systemStatusEvents.SystemStatusMessageChanged -= SystemStatusEvents_SystemStatusMessageChangedHandler;
      _subscriptionManager.SubscriptionInitializationEnded -= SubscriptionManager_SubscriptionStateChanged;
      _subscriptionManager.SubscriptionProcessing -= SubscriptionManager_SubscriptionProcessing;
      _subscriptionManager.SubscriptionProcessed -= SubscriptionManager_SubscriptionProcessed;
      _subscriptionManager.SubscriptionRemoved -= SubscriptionManager_SubscriptionRemoved;
      _loginManager.LoginStatusChanged -= LoginManager_LoginStatusChanged;
    }

    public ICommand SelectProjectCommand { get; set; }

    public ICommand SignInCommand { get; set; }

    /// <summary>
    /// Assigned in the constructor. The other two commands have public setters.
    /// </summary>
    public ICommand RetryJobsCommand { get; set; }

    public BindingList<ErrorDisplayJob> ErrorActivityDisplayJobs => _errorJobs;

    public BindingList<WarningDisplayJob> WarningActivityDisplayJobs => _warningJobs;

    public BindingList<RunningDisplayJob> RunningActivityDisplayJobs => _runningJobs;

    public BindingList<QueuedDisplayJob> QueuedActivityDisplayJobs => _queuedJobs;

    public BindingList<HistoricalDisplayJob> HistoricalActivityDisplayJobs => _historicalJobs;

    public AttentionNotificationDisplayViewModel AttentionNotificationDisplayViewModel => _attentionNotificationDisplayViewModel;

    public ToolbarViewModel ToolbarViewModel => _toolbarViewModel;

    /// <summary>
    /// Has no change notification of its own. A new value reaches the UI only through the
    /// StatusText carried in the next summary.
    /// </summary>
    public string StatusDisplay { get; set; }

    public IJobContextMenuManager JobContextMenuManager { get; }

    /// <summary>
    /// Raises on every set, because each refresh builds a new summary instance.
    /// </summary>
    public ActivityDisplaySummary ActivityDisplaySummary {
      get => _activityDisplaySummary;
      private set {
        _activityDisplaySummary = value;
        InvokePropertyChangedEvent(nameof(ActivityDisplaySummary));
      }
    }

    /// <summary>
    /// Reads the Shift key state when the property is evaluated, so holding Shift while a menu
    /// opens reveals the diagnostic entries.
    /// </summary>
    public static bool ShowDiagnosticMenus => System.Windows.Forms.Control.ModifierKeys.HasFlag(System.Windows.Forms.Keys.Shift);

    /// <summary>
    /// Raises only on a real change, so repeated refreshes with the same answer stay quiet.
    /// </summary>
    public bool HasSubscriptions {
      get => _hasSubscriptions;
      private set {
        if (_hasSubscriptions != value) {
          _hasSubscriptions = value;
          InvokePropertyChangedEvent(nameof(HasSubscriptions));
        }
      }
    }

    /// <summary>
    /// Asks the login manager on every read. LoginManager_LoginStatusChanged prompts bindings to
    /// read it again.
    /// </summary>
    public bool IsLoggedIn => _loginManager.IsAuthenticated();

    /// <summary>
    /// Counts error and warning rows as well as queued rows. It is evaluated on every read from the
    /// current lists.
    /// </summary>
    public bool HasQueuedJobs => _queuedJobs.Any() || _errorJobs.Any() || _warningJobs.Any();

    public bool IsToolbarVisible {
      get => _isToolbarVisible;
      set {
        if (_isToolbarVisible != value) {
          _isToolbarVisible = value;
          InvokePropertyChangedEvent(nameof(IsToolbarVisible));
        }
      }
    }

    /// <summary>
    /// Both retry setters raise a change on every assignment, even when the value does not change.
    /// </summary>
    public bool RetryEnabled {
      get => _retryEnabled;
      set {
        _retryEnabled = value;
        InvokePropertyChangedEvent(nameof(RetryEnabled));
      }
    }

    public bool RetryVisible {
      get => _retryVisible;
      set {
        _retryVisible = value;
        InvokePropertyChangedEvent(nameof(RetryVisible));
      }
    }

    public Guid DriveId { get; }

    /// <summary>
    /// Reads the list counts directly, so it has to run on the UI thread after any list edit. The
    /// sync text is worked out for every reason; for Enabled it falls to the default resource while
    /// the enabled flag is true.
    /// </summary>
    private void UpdateActivityScreenSummary()
    {
      var syncStatusReason = _syncStatusEnabled.GetSyncStatus();
      ActivityDisplaySummary = new ActivityDisplaySummary(
        _driveInfo.ShortDriveName,
        _runningJobs.Count,
        _queuedJobs.Count,
        _errorJobs.Count,
        _warningJobs.Count,
        _bytesRemaining,
        _jobProcessor.Status == JobProcessorStatus.Running,
        syncStatusReason == SyncStatusReason.Enabled,
        GetSyncStatusString(syncStatusReason),
        StatusDisplay ?? string.Empty,
        _attentionNotificationDisplayViewModel.AttentionNeeded
      );
    }

    /// <summary>
    /// Only Offline and MigrationInProgress get specific text. Every other reason maps to the
    /// unknown-reason resource.
    /// </summary>
    private static string GetSyncStatusString(SyncStatusReason reason)
    {
      return reason switch
      {
        SyncStatusReason.Offline => Properties.Resources.HomeScreenSyncDisabledOffline,
        SyncStatusReason.MigrationInProgress => Properties.Resources.HomeScreenSyncDisabledMigrationInProgress,
        _ => Properties.Resources.HomeScreenSyncDisabledReasonUnknown
      };
    }

    /// <summary>
    /// Acts only when this drive's type matches and the job has a running row. An ended job that
    /// was never shown as running is ignored. The row is removed before any error row is added, so
    /// the job never appears twice.
    /// </summary>
    private void JobProcessor_JobEnded(object sender, JobEventArgs e)
    {
      _userInterfaceContext.BeginExecuteOnUIThread(() =>
      {
        IJob job = e.Job;

        if (IsJobForThisDriveType(job) && _runningJobMapping.TryGetValue(job.ValueId, out RunningDisplayJob displayJob))
        {
          _runningJobMapping.Remove(job.ValueId);
          _runningJobs.Remove(displayJob);

          // An ended job in an error state moves to the error or warning list, and the retry
          // button state is worked out again.
          if (job.State is JobState.Error st)
          {
            var icon = GetIcon(job.Type, job.Path);
            AddErrorOrWarningJob(job, st, icon);
            TurnOnRetryButtonIfApplicable();
          }

          if (e.Job is IFileTransferJob fileTransferJob)
          {
            // Only transfers that had a running row are subtracted here.
            _bytesRemaining -= fileTransferJob.SizeInBytes;
            UpdateActivityScreenSummary();
          }

          var message = job.GetJobEndedMessages();
          if (message != Enumerable.Empty<IJobMessage>())
          {
            foreach (var jobMessage in message)
            {
              // Both values stay null unless the message carries a LearnMoreUrl. AddHelp then
              // receives nulls.
              Uri learnMoreUrl = null;
              ICommand learnMoreCommand = null;
              if (jobMessage.LearnMoreUrl != null)
              {
                Help.CreateShowUrlLinkAndCommand(_showUrlCommandFactory, jobMessage.LearnMoreUrl, out learnMoreUrl, out learnMoreCommand);
              }

              // Builds one message box per job-ended message. Its OK button auto-closes after the
              // message's AutoCloseSeconds.
              IMessageBoxBuilder builder = (new MessageBoxBuilder())
              .AddTitle(jobMessage.Title)
              .AddSubTitle(jobMessage.MessageSummary,
              options => options.SetIcon(jobMessage.MessageSummaryIcon))
              .AddText(jobMessage.MessageDetails)
              .AddHelp(learnMoreUrl, learnMoreCommand)
              .AddOkButton(options => options.SetAutoClose(TimeSpan.FromSeconds(jobMessage.AutoCloseSeconds)));

              // The hyperlink is added only when both its text and its target are present. The
              // target is converted through FileSystemPath to a string before the show-URL command
              // is made.
              if (jobMessage.AdditionalDetailsText != null && jobMessage.AdditionalDetailsContent != null)
              {
                builder.AddRichText(options =>
                {
                  options.AddHyperLinkedText(
                    jobMessage.AdditionalDetailsText,
                    _showUrlCommandFactory.Create((string)(Autodesk.Common.IO.FileSystemPath)jobMessage.AdditionalDetailsContent)
                  );
                });
              }
              builder.Build().Show();
            }
          }
        }
      });
    }

    /// <summary>
    /// The job moves from the queued list to the top of the running list, so the job started most
    /// recently is listed first. A job that never had a queued row gets no running row until the
    /// next SetJobsFromModel.
    /// </summary>
    private void JobProcessor_JobStarted(object sender, JobEventArgs e)
    {
      _userInterfaceContext.BeginExecuteOnUIThread(() =>
      {
        IJob job = e.Job;
        // The icon is fetched before the drive-type and mapping check, so it is computed even for
        // jobs that are then ignored.
        var icon = GetIcon(job.Type, job.Path);

        if (IsJobForThisDriveType(job) && _queuedJobMapping.TryGetValue(job.ValueId, out QueuedDisplayJob previousJobDisplay))
        {
          _queuedJobMapping.Remove(job.ValueId);
          _queuedJobs.Remove(previousJobDisplay);

          var newRunningJob = new RunningDisplayJob(
            job.UniqueId,
            job.GetTitle(),
            job.GetDescription(),
            GetLearnMoreCommand(job),
            icon
          );

          _runningJobMapping.Add(job.ValueId, newRunningJob);
          _runningJobs.Insert(0, newRunningJob);
        }
      });
    }

    /// <summary>
    /// This handler, the sync handler and the attention handler all funnel into one coalesced
    /// summary rebuild.
    /// </summary>
    private void JobProcessor_StatusChanged(object sender, EventArgs e)
    {
      _userInterfaceContext.CoalesceOnUIThread(_updateSummaryGate, UpdateActivityScreenSummary);
    }

    private void SyncEnabled_StatusChanged(object sender, EventArgs e)
    {
      _userInterfaceContext.CoalesceOnUIThread(_updateSummaryGate, UpdateActivityScreenSummary);
    }

    /// <summary>
    /// Any change to the job set causes a full rebuild instead of an incremental edit, coalesced so
    /// a burst of changes rebuilds once.
    /// </summary>
    private void JobProcessor_JobsChanged(object sender, EventArgs e)
    {
      _userInterfaceContext.CoalesceOnUIThread(_setJobsGate, SetJobsFromModel);
    }

    private void SystemStatusEvents_SystemStatusMessageChangedHandler(object sender, ISystemStatusMessageChangedArgs args)
    {
      // Only messages addressed to this drive's type are shown on this drive's banner.
      if (!args.DriveType.Equals(_driveInfo.DriveType, StringComparison.OrdinalIgnoreCase))
      {
        return;
      }

      // Latest message wins; coalescing collapses a burst of messages into a single banner refresh.
      _pendingSystemStatusMessage = args.Message;
      // The lambda reads the field when it runs, not when it is queued, so the banner shows the
      // newest message. A null message becomes an empty string.
      _userInterfaceContext.CoalesceOnUIThread(_setSystemStatusGate,
        () => SetSystemStatusMessage(_pendingSystemStatusMessage ?? string.Empty));
    }

    private void AttentionNotificationViewModel_AttentionStatusChanged(object sender, EventArgs e)
    {
      _userInterfaceContext.CoalesceOnUIThread(_updateSummaryGate, UpdateActivityScreenSummary);
    }

    /// <summary>
    /// All four subscription events lead to the same re-query of HasSubscriptions.
    /// </summary>
    private void SubscriptionManager_SubscriptionStateChanged(object sender, EventArgs e)
    {
      RefreshHasSubscriptionsOnUIThread();
    }

    private void SubscriptionManager_SubscriptionProcessing(object sender, SubscriptionProcessingEventArgs e)
    {
      RefreshHasSubscriptionsOnUIThread();
    }

    private void SubscriptionManager_SubscriptionProcessed(object sender, SubscriptionProcessedEventArgs e)
    {
      RefreshHasSubscriptionsOnUIThread();
    }

    private void SubscriptionManager_SubscriptionRemoved(ISubscription subscription)
    {
      RefreshHasSubscriptionsOnUIThread();
    }
    /// <summary>
    /// Queries storage on the UI thread through the shared wrapper. On a transient failure
    /// HasSubscriptions keeps its last value; a non-transient failure also raises
    /// StorageExceptionOccurred.
    /// </summary>
    private void RefreshHasSubscriptionsOnUIThread()
    {
      _userInterfaceContext.BeginExecuteOnUIThread(() =>
      {
        TryWithStorageExceptionHandling(() =>
        {
          HasSubscriptions = _subscriptionManager.HasSubscriptions();
        }, "Transient storage error refreshing HasSubscriptions; cached value retained.",
           "Non-transient storage failure refreshing HasSubscriptions.");
      });
    }

    /// <summary>
    /// Always enables the button, but shows it only when some error or warning row allows a retry.
    /// Example: one error with NoRetryOption and one warning with any other option makes it
    /// visible.
    /// </summary>
    private void TurnOnRetryButtonIfApplicable()
    {
      RetryEnabled = true;
      RetryVisible =
        _errorJobs.Any(job => job.RetryOption != RetryOption.NoRetryOption)
        || _warningJobs.Any(job => job.RetryOption != RetryOption.NoRetryOption);
    }

    /// <summary>
    /// Clears only the enabled flag, leaving visibility alone. The next
    /// TurnOnRetryButtonIfApplicable call, from a rebuild or from a job ending in error, enables it
    /// again.
    /// </summary>
    private void DisabelRetryButton()
    {
      RetryEnabled = false;
    }

    /// <summary>
    /// Cleanup runs before the insert, so the new row cannot be pruned in the same call. Cleanup
    /// also runs when the added job belongs to another drive type.
    /// </summary>
    private void JobHistorian_HistoricalJobAdded(object sender, HistoricalJobEventArgs e)
    {
      _userInterfaceContext.BeginExecuteOnUIThread(() =>
      {
        IHistoricalJob newJob = e.HistoricalJob;
        var icon = GetIcon(newJob.Type, newJob.Path);
        DateTime now = DateTime.Now;

        // Attempt to clean up from the head of the list
        if (_lastDisplayCleanupTime < now - _historyDisplayCleanupPeriod)
        {
          TryCleanupOutdatedHistoricalJobs(now);
        }

        if (newJob.DriveType == _driveInfo.DriveType)
        {
          // Inserted at index 0 to keep newest-first order, the same order
          // InitHistoricalJobsFromModel loads in.
          _historicalJobs.Insert(0, new HistoricalDisplayJob(newJob.UniqueId, newJob.Title, newJob.Description, null, icon));
        }
      });
    }

    // Prune rows outside the sliding display window. Wrapped by TryWithStorageExceptionHandling so a
    // storage fault skips the cycle instead of crashing the dispatcher.
    private void TryCleanupOutdatedHistoricalJobs(DateTime currentDateTime)
    {
      // The timestamp is updated before the query, so a failed query still waits a full cleanup
      // period before trying again.
      _lastDisplayCleanupTime = currentDateTime;
      TryWithStorageExceptionHandling(() =>
      {
        // Example: with a one-hour duration at 15:00, only rows whose ids the historian returns
        // for 14:00–15:00 are kept. The matches are copied with ToList so that removing rows does
        // not change the list being enumerated.
        var historicalJobUniqueIdsToDisplay = _jobHistorian.GetHistoricalJobUniqueIds(currentDateTime - _historyDisplayDuration, currentDateTime);
        foreach (HistoricalDisplayJob job in _historicalJobs.Where(j => !historicalJobUniqueIdsToDisplay.Contains(j.UniqueId)).ToList())
        {
          _historicalJobs.Remove(job);
        }
      }, "Transient storage error during historical job cleanup; skipping.",
         "Non-transient storage failure during historical job cleanup; aborting.");
    }

    /// <summary>
    /// Must run on the UI thread. Both the constructor's UI-thread block and the coalesced
    /// JobsChanged handler call it. It empties every live list and mapping, but context menu
    /// entries are only added or updated, never cleared.
    /// </summary>
    internal void SetJobsFromModel()
    {
      _runningJobs.Clear();
      _runningJobMapping.Clear();

      _queuedJobs.Clear();
      _queuedJobMapping.Clear();

      _errorJobs.Clear();
      _warningJobs.Clear();

      _errorJobMapping.Clear();
      _warningJobMapping.Clear();

      IEnumerable<IJob> jobSet = _jobProcessor.GetJobSet();

      // Only jobs for this drive's type are displayed.
      foreach (var job in jobSet.Where(j => IsJobForThisDriveType(j)))
      {
        var icon = GetIcon(job.Type, job.Path);
        // The mapping checks mean that if a ValueId appears more than once in the job set, only
        // its first occurrence gets a row.
        if (job.State is JobState.Running && !_runningJobMapping.ContainsKey(job.ValueId))
        {
          RunningDisplayJob runningJobDisplay = new RunningDisplayJob(
            job.UniqueId,
            job.GetTitle(),
            job.GetDescription(),
            GetLearnMoreCommand(job),
            icon
          );
          _runningJobMapping[job.ValueId] = runningJobDisplay;
          _runningJobs.Add(runningJobDisplay);

          JobContextMenuManager.AddOrUpdate(job.UniqueId, job.GetOrderedCommands());
        }
        else if (job.State is JobState.Queued st && !_queuedJobMapping.ContainsKey(job.ValueId))
        {
          QueuedDisplayJob queuedJobDisplay = new QueuedDisplayJob(
            job.UniqueId,
            job.GetTitle(),
            job.GetDescription(),
            GetLearnMoreCommand(job),
            icon,
            st.Blocked
          );

          _queuedJobMapping[job.ValueId] = queuedJobDisplay;
          _queuedJobs.Add(queuedJobDisplay);

          JobContextMenuManager.AddOrUpdate(job.UniqueId, job.GetOrderedCommands());
        }
        else if (job.State is JobState.Error && !_errorJobMapping.ContainsKey(job.ValueId) && !_warningJobMapping.ContainsKey(job.ValueId) && job.State is JobState.Error state)
        {
          AddErrorOrWarningJob(job, state, icon);
        }
      }

      // The total covers every file-transfer job for this drive's type in the set, whatever its
      // state. JobEnded then subtracts from it as running transfers finish.
      _bytesRemaining = jobSet
        .Where(j => IsJobForThisDriveType(j))
        .OfType<IFileTransferJob>()
        .Sum(j => j.SizeInBytes)
      ;

      // These run last so the retry state and the summary counts reflect the rebuilt lists.
      TurnOnRetryButtonIfApplicable();
      UpdateActivityScreenSummary();
    }

    /// <summary>
    /// Runs the load synchronously on the UI thread. The constructor does not load history, so
    /// until this is called the list holds only rows added live by HistoricalJobAdded.
    /// </summary>
    internal void LoadHistoricalJobs()
    { // Needs to be on UI thread to build the historical job collection
      _userInterfaceContext.ExecuteOnUIThread(LoadHistoricalJobsWithErrorHandling);
    }

    /// <summary>
    /// Repeats the whole load for as long as the StorageExceptionOccurred subscriber sets
    /// AllowRetry on the args. Exceptions that are not StorageException propagate to the caller.
    /// </summary>
    private void LoadHistoricalJobsWithErrorHandling()
    {
      bool retry;

      do
      {
        retry = false;

        try
        {
          InitHistoricalJobsFromModel();
        }
        catch (StorageException ex)
        {
          retry = HandleStorageException(ex);
        }
      } while (retry);
    }
    
    /// <summary>
    /// Raises the event for any storage exception, retryable or not, which differs from
    /// TryWithStorageExceptionHandling. The retry decision comes back through AllowRetry on the
    /// shared args object.
    /// </summary>
    private bool HandleStorageException(StorageException ex)
    {
      _logger.Log(LogType.Error, ex, "Failed to load historical jobs from storage");

      StorageExceptionEventArgs args = new StorageExceptionEventArgs(ex);
      StorageExceptionOccurred?.Invoke(args);
      
      return args.AllowRetry;
    }

    // Per-job retry with transient swallow + non-transient abort. Stops iterating on non-transient
    // failures so a sick drive can't fan out into a flood of doomed retries; transient failures
    // simply skip the one job and let the next manual retry pick it up after the burst subsides.
    private bool TryMarkJobForRetry(JobValueId jobValueId)
    {
      // The JobValueId is passed as the message argument that fills the {JobValueId} placeholder
      // in both templates.
      return TryWithStorageExceptionHandling(
        () => _jobProcessor.MarkJobForRetry(jobValueId),
        "Transient storage error marking job {JobValueId} for retry; skipping.",
        "Non-transient storage failure marking job {JobValueId} for retry; aborting.",
        jobValueId);
    }

    // Wraps mutation paths so a caught StorageException can't propagate and kill the
    // host process. Transient failures are logged and dropped; non-transient failures also raise
    // StorageExceptionOccurred for the dialog owner — returns false in that case so retry loops
    // can abort instead of fanning out into a flood of doomed attempts.
    private bool TryWithStorageExceptionHandling(Action work, string transientMessage, string fatalMessage, params object[] messageArgs)
    {
      try
      {
        work();
        return true;
      }
      catch (StorageException ex) when (ex.IsRetryable)
      {
        // Returns true, so loops that call this helper go on to the next item.
        _logger.Log(LogType.Warning, ex, transientMessage, messageArgs);
        return true;
      }
      catch (StorageException ex)
      {
        // Example: retrying three jobs where the second throws a non-retryable error returns false
        // here. RetryJobsCommandHandler then stops before the third job and before ManualSync.
        _logger.Log(LogType.Error, ex, fatalMessage, messageArgs);
        StorageExceptionOccurred?.Invoke(new StorageExceptionEventArgs(ex));
        return false;
      }
    }

    /// <summary>
    /// Loads jobs completed since now minus the display duration, keeps this drive's type, and adds
    /// them newest first to match the live inserts at index 0.
    /// </summary>
    private void InitHistoricalJobsFromModel()
    {
      foreach (var historicalJob in _jobHistorian.GetJobs(DateTime.Now - _historyDisplayDuration)
        .Where(j => j.DriveType == _driveInfo.DriveType)
        .OrderByDescending(j => j.CompletedDateTime))
      {
        var icon = GetIcon(historicalJob.Type, historicalJob.Path);
        HistoricalDisplayJob historicalJobDisplay = new HistoricalDisplayJob(historicalJob.UniqueId, historicalJob.Title, historicalJob.Description, null, icon);
        _historicalJobs.Add(historicalJobDisplay);
      }
    }

    /// <summary>
    /// File jobs must have a path and use the icon for the file's extension. Folder jobs fetch the
    /// stock folder icon on each call. Project jobs use the lazy bitmaps, with ApplyPermissions
    /// reusing the tray icon. Any other job type gets a null icon.
    /// </summary>
    private BitmapSource GetIcon(JobType jobType, Autodesk.Common.IO.FileSystemPath fileSystemPath)
    {
      switch (jobType)
      {
        case JobType.CreateFile:
        case JobType.UpdateFile:
        case JobType.MoveFile:
        case JobType.DeleteFile:
        {
          fileSystemPath.GetNonNullOrThrow(nameof(fileSystemPath));
          return _fileIconRetriever.GetExtensionIcon(fileSystemPath);
        }

        case JobType.CreateFolder:
        case JobType.MoveFolder:
        case JobType.DeleteFolder:
          return StockIcons.GetStockIcon(StockIcons.SHSTOCKICONID.SIID_FOLDER, StockIcons.IconSize.Large).IconToBitmapSource();

        case JobType.SubscribeToProject:
          return _subscribeBitmapSource.Value;

        case JobType.UnsubscribeFromProject:
          return _unsubscribeBitmapSource.Value;

        case JobType.ScanProject:
          return _scanBitmapSource.Value;

        case JobType.ApplyPermissions:
          return _scanBitmapSource.Value;

        default:
          return null;
      }
    }

    /// <summary>
    /// Tags the CommandExecuting notification with the source "HomeScreenContextMenu" and the close
    /// flag, then awaits the job command's task with a null argument.
    /// </summary>
    private async Task ExecuteJobContextMenuCommand(CommandId commandId, JobCommandId jobCommandId, Func<object, Task> taskFunc, bool shouldCloseHomeScreen)
    {
      CommandExecuting?.Invoke(this, new CommandInfoEventArgs(commandId.ToString(), jobCommandId.ToString(), "HomeScreenContextMenu", shouldCloseHomeScreen));

      // Called from the ui thread.
      await taskFunc(null);
    }

    /// <summary>
    /// The button is disabled first, so repeated clicks do nothing while the retry is in progress.
    /// Error rows are tried before warning rows. A non-transient failure returns before ManualSync
    /// and leaves the button disabled until TurnOnRetryButtonIfApplicable is next called.
    /// </summary>
    private void RetryJobsCommandHandler(object commandParam)
    {
      _userInterfaceContext.BeginExecuteOnUIThread(() =>
      {
        DisabelRetryButton();

        // Error rows are read as WarningDisplayJob here so both lists expose RetryOption and
        // JobValueId in one loop.
        IEnumerable<WarningDisplayJob> jobs = _errorJobs.Cast<WarningDisplayJob>().Concat(_warningJobs);
        foreach (WarningDisplayJob job in jobs)
        {
          if (job.RetryOption != RetryOption.NoRetryOption)
          {
            if (!TryMarkJobForRetry(job.JobValueId))
            {
              return;
            }
          }
        }

        _jobProcessor.ManualSync();
      });
    }

    /// <summary>
    /// Stores the text and rebuilds the summary, which is the only way StatusDisplay reaches the
    /// UI.
    /// </summary>
    private void SetSystemStatusMessage(string systemStatusMessage)
    {
      StatusDisplay = systemStatusMessage;
      UpdateActivityScreenSummary();
    }

    /// <summary>
    /// The job's context menu commands are registered first, and HasVisibleCommands is read right
    /// after that registration. Dictionary.Add throws on a duplicate key, so the JobValueId must
    /// not already be in either map; SetJobsFromModel checks both before calling.
    /// </summary>
    private void AddErrorOrWarningJob(IJob job, JobState.Error jobState, BitmapSource icon)
    {
      JobContextMenuManager.AddOrUpdate(job.UniqueId, job.GetOrderedCommands());

      // Only the Warning severity goes to the warning list. Every other severity becomes an error
      // row.
      if (jobState.Details.SeverityLevel == SeverityLevel.Warning)
      {
        WarningDisplayJob warningJobDisplay = new WarningDisplayJob(
          job.UniqueId,
          job.GetTitle(),
          job.GetDescription(),
          GetLearnMoreCommand(job),
          icon,
          job.ValueId,
          jobState.Details.RetryOption,
          JobContextMenuManager.HasVisibleCommands
        );
        _warningJobMapping.Add(job.ValueId, warningJobDisplay);
        _warningJobs.Add(warningJobDisplay);
        return;
      }

      ErrorDisplayJob errorJobDisplay = new ErrorDisplayJob(
        job.UniqueId,
        job.GetTitle(),
        job.GetDescription(),
        GetLearnMoreCommand(job),
        icon,
        job.ValueId,
        jobState.Details.RetryOption,
        JobContextMenuManager.HasVisibleCommands
      );

      _errorJobMapping.Add(job.ValueId, errorJobDisplay);
      _errorJobs.Add(errorJobDisplay);
    }

    /// <summary>
    /// Compares the job's subscription drive type with this drive's type using ==. This check
    /// decides whether any event or rebuild touches the lists.
    /// </summary>
    private bool IsJobForThisDriveType(IJob job)
    {
      return job.Subscription.DriveType == _driveInfo.DriveType;
    }

    /// <summary>
    /// Only jobs in an error state can have a learn-more command. A null, empty or whitespace URL,
    /// such as "  ", yields null.
    /// </summary>
    private ICommand GetLearnMoreCommand(IJob job)
    {
      if (job.State is JobState.Error errorJobState)
      {
        var learnMoreUrl = errorJobState.Details.LearnMoreUrl;
        if (learnMoreUrl == null || string.IsNullOrWhiteSpace(learnMoreUrl))
        {
          return null;
        }
        return _showUrlCommandFactory.Create(learnMoreUrl);
      }
      return null;
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Handlers are removed only when disposing explicitly. The finalizer path does nothing,
    /// because the event sources may already have been collected.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        UnsubscribeEvents();
      }
    }

    /// <summary>
    /// Calls Dispose(false), which releases nothing.
    /// </summary>
    ~ActivityDisplayViewModel()
    {
      Dispose(false);
    }

    /// <summary>
    /// Assigned in the constructor. GetIcon reads them on demand.
    /// </summary>
    private readonly Lazy<BitmapSource> _subscribeBitmapSource;
    private readonly Lazy<BitmapSource> _unsubscribeBitmapSource;
    private readonly Lazy<BitmapSource> _scanBitmapSource;
  }
}
