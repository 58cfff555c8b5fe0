/*
 * Keeps a queue of deferred tasks, runs them, and moves the ones that fail into a failed list that
 * is saved to disk and can be retried. The constructor reads tasks from an XML save file and holds
 * them until Initialize connects them to the service. Initialize then puts each of them in the
 * failed list, marking auto-retryable ones Pending. A new task goes into the pending list, is
 * saved and announced through PendingTaskAdded, and then runs either on the calling thread or on a
 * background drain that runs queued tasks one at a time. A retry timer re-queues Pending
 * auto-retry tasks, and a notification timer repeats a tray warning while visible failed tasks
 * remain. Both lists share one lock, and AddPendingTasks, AddFailedTask and RemovePendingTasks
 * each rewrite the whole save file.
 */
using Autodesk.Common.Logging;
using Autodesk.Common.Windows.Utils;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Interfaces;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Xml;
using Autodesk.Common.Exceptions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Timer = System.Timers.Timer;

namespace Melvitia.Server.Core.PendingTasks
{
    internal sealed class PendingTasksManager : IPendingTasksManagerInternal
    {
        /// <summary>
        /// ProcessException picks one of these two prefixes, depending on whether an
        /// ExpectedProviderException was found in the exception chain.
        /// </summary>
        private const string UnexpectedExceptionPrefix = "Unexpected Exception within PendingTasksManager: ";
        private const string ExpectedExceptionPrefix = "Expected Exception within PendingTasksManager: ";
        private bool _disposed;
        /// <summary>
        /// Holds the tasks read from the save file in the constructor. It is replaced with an empty
        /// array once Initialize has moved them into _failedTasks.
        /// </summary>
        private IEnumerable<PendingTask> _loadedTasksPriorToInitialization;
        /// <summary>
        /// Null until Initialize runs. Once it is set, a second Initialize throws and
        /// HasTasksPriorToInitialization throws.
        /// </summary>
        private PendingTaskManagerInitialized _pendingTaskMgrInitialized;
        /// <summary>
        /// A 0/1 flag changed with Interlocked, so only one thread at a time runs the drain loop in
        /// RunPendingTasks.
        /// </summary>
        private int _isRunningTasks;
        public event EventHandler<PendingTasksEventArgs> PendingTaskAdded;
        public event EventHandler<PendingTasksEventArgs> PendingTaskRemoved;
        private IEnumerable<Type> AdditionalTaskTypes { get; }
        private string SaveFileName { get; }

        /// <summary>
        /// The retry timer. Initialize starts it only when the configured retry duration is
        /// positive, and each tick re-applies Pending auto-retry tasks.
        /// </summary>
        private readonly Timer _timer = new Timer();
        /// <summary>
        /// Repeats the failed-task warning. Initialize configures it, but only
        /// StartNotificationTimer starts it, and it stops itself once no visible failed task
        /// remains.
        /// </summary>
        private readonly Timer _notificationTimer = new Timer();
        private readonly TimeSpan _retryDuration;
        private readonly TimeSpan _notificationDuration;
        private readonly IInteractive _interactiveHandler;
        /// <summary>
        /// Tasks waiting to run. RunPendingTasks always takes the first one, so tasks run in the
        /// order they were added.
        /// </summary>
        private readonly List<PendingTask> _pendingTasks = new List<PendingTask>();
        /// <summary>
        /// Tasks that failed, plus tasks restored from disk. Those with State Pending are picked up
        /// again by the retry timer.
        /// </summary>
        private readonly List<PendingTask> _failedTasks = new List<PendingTask>();
        /// <summary>
        /// Guards both lists and every write of the save file. Readers take a copy of the lists
        /// while holding it.
        /// </summary>
        private readonly object _pendingTasksLock = new object();
        private readonly ILogger _logger;

        private PendingTaskManagerInitialized PendingTaskMgrInitialized =>
            _pendingTaskMgrInitialized.GetNonNullOrThrow("_pendingTaskMgrInitialized");

        public IFacilities Facilities => PendingTaskMgrInitialized.Facilities;

        /// <summary>
        /// The production constructor: it uses the configured storage file and adds no extra
        /// serializable task types.
        /// </summary>
        public PendingTasksManager(IInteractive interactiveHandler, ILogger logger)
            : this(
                saveFileName: ConfigurationSettings.PendingTasksStorageFile,
                additionalTaskSerialziationTypes: Array.Empty<Type>(),
                interactiveHandler: interactiveHandler,
                logger: logger)
        {
        }

        internal PendingTasksManager(
            string saveFileName,
            IEnumerable<Type> additionalTaskSerialziationTypes,
            IInteractive interactiveHandler,
            ILogger logger)
        {
            // This check has to come before the load at the end of the constructor, because the
            // load's error path calls _interactiveHandler.
            Check.IsNotNull(interactiveHandler, nameof(interactiveHandler));
            SaveFileName = saveFileName;
            AdditionalTaskTypes = additionalTaskSerialziationTypes;
            _retryDuration = ConfigurationSettings.PendingTaskRetryDuration;
            _notificationDuration = ConfigurationSettings.PendingTaskNotificationDuration;
            _interactiveHandler = interactiveHandler;
            // The logger is optional. Every log call uses ?., so a null logger simply means
            // nothing is logged.
            _logger = logger?.CreateContextLogger(Common.Utilities.Tags.PendingTasks);
            // The load comes last because GetSerializer needs AdditionalTaskTypes, and the load
            // needs SaveFileName and _interactiveHandler. A corrupt file can end construction with
            // an ExitException.
            _loadedTasksPriorToInitialization = LoadPendingTasksFromFile(showDialogOnError: true);
        }

        public void Initialize(IDesktopConnectorServiceInternal service, IFacilities facilities)
        {
            Check.IsNotNull(service, nameof(service));
            Check.IsNotNull(facilities, nameof(facilities));

            // Initialize may run only once; a second call would re-add the tasks and attach the
            // timer handlers twice.
            if (_pendingTaskMgrInitialized != null)
            {
                throw new InvalidOperationException($"{nameof(Initialize)} should not be called more than once");
            }
            _pendingTaskMgrInitialized = new PendingTaskManagerInitialized(service, facilities);

            var loadedTasks = _loadedTasksPriorToInitialization;
            // Every restored task is treated as interrupted and goes into the failed list. It
            // becomes Pending if it allows auto-retry, otherwise Failed, and it keeps its stored
            // error message or gets a generic one.
            foreach (var loadedTask in loadedTasks)
            {
                loadedTask.DesktopConnectorService = service;
                loadedTask.State = loadedTask.AllowAutoRetry ? TaskState.Pending : TaskState.Failed;
                loadedTask.PendingTasksManager = this;
                // Setting this makes restored tasks count in HasVisibleFailedTaskToWarn, so they
                // can trigger the tray warning.
                loadedTask.WarnOnFailure = true;
                loadedTask.ErrorMessage = loadedTask.ErrorMessage ?? Resources.PendingTaskDidNotFinishSuccessfully;
                lock (_pendingTasksLock)
                {
                    _failedTasks.Add(loadedTask);
                }
            }
            // Hidden at this point is still the value read from the file, because
            // UpdateTasksHidden runs a few steps later.
            if (loadedTasks.Any(x => !x.Hidden))
            {
                WarnPendingFailedTasks();
            }
            _loadedTasksPriorToInitialization = Array.Empty<PendingTask>();

            if (service != null)
            {
                // Re-runs restored workspace monitor tasks, then recomputes every task's Hidden
                // flag from the current providers.
                UpdateTasksWithCurrentDrives();
            }

            // With a zero or negative retry duration the retry timer never starts, and auto-retry
            // then happens only through direct calls to ApplyAutoPendingTasks.
            if (_retryDuration.TotalMilliseconds > 0)
            {
                _logger?.Log(
                    LogType.Information,
                    "Initializing Pending Task Manager to update every {NumMinutes} minutes",
                    _retryDuration.TotalMinutes);
                // For example, a 5-minute duration gives an Interval of 300000 ms. The timer is
                // left at its default of repeating.
                _timer.Interval = _retryDuration.TotalMilliseconds;
                _timer.Elapsed += Timer_Elapsed;
                _timer.Start();
            }

            // The timer is only wired up here; it starts the first time WarnPendingFailedTasks
            // shows a warning.
            if (_notificationDuration.TotalMilliseconds > 0)
            {
                _notificationTimer.Interval = _notificationDuration.TotalMilliseconds;
                _notificationTimer.Elapsed += NotificationTimerElasped;
            }
        }

        /// <summary>
        /// Lets the caller check for restored tasks before Initialize. After Initialize those tasks
        /// live in _failedTasks, so the property throws instead of returning a misleading false.
        /// </summary>
        public bool HasTasksPriorToInitialization
        {
            get
            {
                if (_pendingTaskMgrInitialized != null)
                {
                    throw new InvalidOperationException(
                        $"{nameof(HasTasksPriorToInitialization)} cannot be used after {nameof(Initialize)} has been called");
                }
                return _loadedTasksPriorToInitialization.Any();
            }
        }


        /// <summary>
        /// Does nothing after Dispose, when the notification duration is not positive, or when the
        /// timer is already running. This keeps repeated warnings from restarting the interval.
        /// </summary>
        private void StartNotificationTimer()
        {
            if (!_disposed)
            {
                if (_notificationDuration.TotalMinutes > 0 && !_notificationTimer.Enabled)
                {
                    _logger?.Log(
                        LogType.Information,
                        "Starting failed tasks notification timer with duration {NumMinutes} minutes",
                        _notificationDuration.TotalMinutes);
                    _notificationTimer.Start();
                }
            }
        }

        /// <summary>
        /// Any restored WorkspaceMonitorPendingTask goes through ApplyPendingTasks, which moves it
        /// back to the pending queue and starts it. Hidden is then recomputed on a snapshot taken
        /// first, which holds the same task objects.
        /// </summary>
        private void UpdateTasksWithCurrentDrives()
        {
            var workspacePendingTasks = new List<WorkspaceMonitorPendingTask>();

            var pendingTasks = CombineTasks();
            foreach (var task in pendingTasks)
            {
                if (task is WorkspaceMonitorPendingTask wp)
                {
                    workspacePendingTasks.Add(wp);
                }
            }

            if (workspacePendingTasks.Any())
            {
                ApplyPendingTasks(IntPtr.Zero, workspacePendingTasks);
            }

            PendingTaskMgrInitialized.UpdateTasksHidden(pendingTasks);
        }

        /// <summary>
        /// Works from a copy, pending tasks first and then failed ones. Hidden tasks are filtered
        /// out when the result is enumerated.
        /// </summary>
        public IEnumerable<PendingTask> AllPendingTasks()
        {
            return CombineTasks().Where(x => !x.Hidden);
        }

        /// <summary>
        /// Copies both lists, while holding the lock, into one new list that callers can enumerate
        /// without the lock. For example, 2 pending and 3 failed tasks give a 5-item list with the
        /// two pending tasks at the front.
        /// </summary>
        private List<PendingTask> CombineTasks()
        {
            List<PendingTask> pendingTasks;
            List<PendingTask> failedTasks;
            lock (_pendingTasksLock)
            {
                pendingTasks = _pendingTasks;
                failedTasks = _failedTasks;
                var allTasks = new List<PendingTask>(pendingTasks.Count + failedTasks.Count);
                allTasks.AddRange(pendingTasks);
                allTasks.AddRange(failedTasks);
                failedTasks = allTasks;
            }

            return failedTasks;
        }

        /// <summary>
        /// AddFailedTask and NotificationTimerElasped count or test this result while they hold the
        /// lock. The lock is re-entrant, so taking it again here does not block them.
        /// </summary>
        private IEnumerable<PendingTask> VisibleFailedTasks()
        {
            lock (_pendingTasksLock)
            {
                return _failedTasks.Where(x => !x.Hidden);
            }
        }

        public void RemovePendingTask(PendingTask task)
        {
            RemovePendingTasks(new[] { task });
        }

        /// <summary>
        /// TaskHiddenUpdated calls this after a Hidden change; the save file stores hidden tasks as
        /// well.
        /// </summary>
        public void SaveState()
        {
            lock (_pendingTasksLock)
            {
                SavePendingTasksToFile();
            }
        }

        /// <summary>
        /// Each task is removed from both lists, and the file is rewritten once per task.
        /// PendingTaskRemoved is raised outside the lock for every task, even one that was in
        /// neither list.
        /// </summary>
        public void RemovePendingTasks(IEnumerable<PendingTask> tasks)
        {
            if (tasks == null)
            {
                throw new ArgumentNullException(nameof(tasks));
            }

            foreach (var pendingTask in tasks)
            {
                lock (_pendingTasksLock)
                {
                    _pendingTasks.Remove(pendingTask);
                    _failedTasks.Remove(pendingTask);
                    SavePendingTasksToFile();
                }
                FireTaskRemoved(pendingTask);
            }
        }

        public void ApplyPendingTasks(IntPtr windowHandle, IEnumerable<PendingTask> tasks)
        {
            // The input is turned into a list so it is enumerated once, before any task is moved
            // between lists.
            var toRun = tasks.ToList();
            foreach (PendingTask pendingTask in toRun)
            {
                // Running tasks are skipped. A Pending or Failed task is taken out of whichever
                // list holds it and re-added through AddPendingTask, which saves, raises
                // PendingTaskAdded and starts it.
                if (pendingTask.State == TaskState.Pending ||
                    pendingTask.State == TaskState.Failed)
                {
                    RemovePendingTask(pendingTask);
                    AddPendingTask(windowHandle, pendingTask);
                }
            }
        }

        /// <summary>
        /// Drains the pending queue. The CompareExchange lets only one caller loop at a time; any
        /// other caller returns at once and leaves its tasks for the loop already running.
        /// </summary>
        private void RunPendingTasks(IntPtr windowHandle)
        {
            if (Interlocked.CompareExchange(
                    location1: ref _isRunningTasks,
                    value: 1,
                    comparand: 0) != 0)
            {
                return;
            }
            try
            {
                while (true)
                {
                    PendingTask task;
                    lock (_pendingTasksLock)
                    {
                        // The first task is taken while holding the lock but run outside it, so
                        // other threads can add or remove tasks while it runs.
                        if (_pendingTasks.Any())
                        {
                            task = _pendingTasks.First();
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (task != null)
                    {
                        // RunTask takes the task out of _pendingTasks on success, on failure and
                        // on a handled error, which is what moves the loop on to the next task.
                        RunTaskWhileAvoidingSleep(task, windowHandle);
                    }
                }
            }
            finally
            {
                // Runs even when RunTask rethrows and ends the loop, so a later call can start
                // draining again.
                Interlocked.Exchange(location1: ref _isRunningTasks, value: 0);
            }
        }

        /// <summary>
        /// The sleep preventer is held for the whole task and disposed afterwards, even when the
        /// task throws.
        /// </summary>
        private void RunTaskWhileAvoidingSleep(PendingTask task, IntPtr windowHandle)
        {
            using (new SystemPowerSleepPreventerOnCurrentThread())
            {
                RunTask(task, windowHandle);
            }
        }

        private void RunTask(PendingTask task, IntPtr windowHandle)
        {
            // A task that is already running is not started a second time, for example when it was
            // run inline and is also being drained.
            if (task.State == TaskState.Running)
            {
                return;
            }

            task.State = TaskState.Running;
            try
            {
                // Apply returning false counts as a failure with no exception. In that case
                // ErrorMessage is not changed.
                var successfullyCompleted = task.Apply(windowHandle);
                // The task is removed whether or not Apply succeeded. On failure it goes to the
                // failed list, which saves the file and may show a warning.
                RemovePendingTask(task);
                if (!successfullyCompleted)
                {
                    AddFailedTask(task);
                }
            }
            catch (ProviderException pex)
            {
                // An ExpectedProviderException anywhere in the chain sets AllowAutoRetry and turns
                // the report into a warning rather than an error.
                var expectedException = GetExpectedExceptionRecursive(pex);
                SetAutoRetryIfExpectedException(expectedException, task);
                UpdateTaskWithError(task, pex);

                // If the user cancelled authentication, the failure is still recorded on the task
                // but nothing is reported.
                if (!(pex.IsAuthenticationError && pex.UserCancelledAuthentication))
                {
                    var isExpectedException = expectedException != null;
                    ProcessException(pex, isExpectedException);
                }
            }
            catch (Exception ex)
            {
                // A cancellation drops the task completely: it gets no failed entry and no report.
                if (DesktopConnectorService.IsOperationCanceledException(ex))
                {
                    RemovePendingTask(task);
                }
                else
                {
                    var expectedException = GetExpectedExceptionRecursive(ex);
                    SetAutoRetryIfExpectedException(expectedException, task);
                    UpdateTaskWithError(task, ex);

                    var isExpectedException = expectedException != null;
                    ProcessException(ex, isExpectedException);
                }

                // The exception is swallowed only when a ProviderException or IExpectedException
                // is in the chain. Anything else is rethrown after the task has been recorded as
                // failed, or removed if it was cancelled.
                var isProviderException = ex.FindExceptionOfTypeRecursive<ProviderException>() != null;
                var hasExpectedException = ex.FindExceptionOfTypeRecursive<IExpectedException>() != null;

                if (!isProviderException && !hasExpectedException)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds a message template from the prefix, the calling method's name and the exception
        /// message, then a details placeholder. For example, an expected exception with message
        /// "Denied" in RunTask gives "Expected Exception within PendingTasksManager: RunTask:
        /// Denied".
        /// </summary>
        private static void ProcessException(Exception ex,
            bool isExpectedException,
            [CallerMemberName] string callerMemberName = "")
        {
            var errorProcessingErrorMessage = (isExpectedException ? ExpectedExceptionPrefix : UnexpectedExceptionPrefix) + callerMemberName;
            var exceptionForLogging = GetExceptionForLogging(ex);
            var exceptionMessage = ex.Message;
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                errorProcessingErrorMessage = errorProcessingErrorMessage + ": " + exceptionMessage;
            }

            // If the exception's Data has a non-empty "FullExceptionToString" entry, that text is
            // logged as the details in place of ToString().
            var exceptionDetails = exceptionForLogging.Data["FullExceptionToString"]?.ToString();
            var exceptionToLog = string.IsNullOrEmpty(exceptionDetails) ? exceptionForLogging.ToString() : exceptionDetails;

            // The details go in as a property value rather than being joined into the template, so
            // braces in a stack trace are not read as placeholders.
            errorProcessingErrorMessage += Environment.NewLine + "Exception Details: {ExceptionDetails}";
            var formatPropertyArgs = new object[] { exceptionToLog };

            // Expected exceptions are posted as warnings with the balloon turned off; all others
            // are posted as errors.
            if (isExpectedException)
            {
                MessageProcessor.PostWarning(
                    showBalloon: false,
                    tags: Common.Utilities.Tags.PendingTasks,
                    customProperties: null,
                    ex: ex,
                    messageTemplate: errorProcessingErrorMessage,
                    propertyValues: formatPropertyArgs);
            }
            else
            {
                MessageProcessor.PostError(
                    tags: Common.Utilities.Tags.PendingTasks,
                    customProperties: null,
                    ex: ex,
                    messageTemplate: errorProcessingErrorMessage,
                    propertyValues: formatPropertyArgs);
            }
        }

        /// <summary>
        /// For an AggregateException this logs the first inner exception of the flattened tree.
        /// Otherwise, or if there is no inner exception, it logs the exception itself.
        /// </summary>
        private static Exception GetExceptionForLogging(Exception ex)
        {
            Exception exceptionForLogging = null;
            if (ex is AggregateException aggregateException)
            {
                exceptionForLogging = aggregateException.Flatten().InnerException;
            }
            return exceptionForLogging ?? ex;
        }

        private static ExpectedProviderException GetExpectedExceptionRecursive(Exception ex)
        {
            return ex.FindExceptionOfTypeRecursive<ExpectedProviderException>();
        }

        private static void SetAutoRetryIfExpectedException(ExpectedProviderException expectedProviderException,
            PendingTask pendingTask)
        {
            // Without an expected exception, AllowAutoRetry keeps whatever value it already had.
            if (expectedProviderException != null)
            {
                pendingTask.AllowAutoRetry = expectedProviderException.ErrorAllowAutoRetry;
            }
        }

        /// <summary>
        /// The retry timer calls this. It re-queues visible tasks that are Pending and allow
        /// auto-retry, and leaves Failed tasks for a manual retry.
        /// </summary>
        public void ApplyAutoPendingTasks(IntPtr windowHandle)
        {
            ApplyPendingTasks(
                IntPtr.Zero,
                from t in AllPendingTasks() where t.State == TaskState.Pending && t.AllowAutoRetry
                select t);
        }

        public void AddPendingTask(IntPtr windowHandle, PendingTask task)
        {
            AddPendingTasks(windowHandle, new[] { task });
        }

        /// <summary>
        /// Marks each task Pending, adds it and saves once while holding the lock, and raises one
        /// PendingTaskAdded for the whole batch. Then, for each task, it either runs the task on
        /// the calling thread (RunImmediately) or starts a background drain.
        /// </summary>
        public void AddPendingTasks(IntPtr windowHandle, IEnumerable<PendingTask> tasks)
        {
            lock (_pendingTasksLock)
            {
                foreach (var task in tasks)
                {
                    task.State = TaskState.Pending;
                    _pendingTasks.Add(task);
                }

                SavePendingTasksToFile();
            }

            PendingTaskAdded?.Invoke(this, new PendingTasksEventArgs(tasks));

            foreach (var task in tasks)
            {
                if (task.RunImmediately)
                {
                    RunTaskWhileAvoidingSleep(task, windowHandle);
                }
                else
                {
                    // A drain is started for each non-immediate task, but the _isRunningTasks flag
                    // makes the extra drains return at once.
                    Task.Run(() => RunPendingTasks(windowHandle)).AwaitTaskToPropagateExceptions();
                }
            }
        }

        public void AddFailedTask(PendingTask task)
        {
            lock (_pendingTasksLock)
            {
                // Auto-retryable failures stay Pending so the retry timer picks them up again. The
                // rest become Failed until someone retries them.
                task.State = task.AllowAutoRetry ? TaskState.Pending : TaskState.Failed;
                _failedTasks.Add(task);
                // Warns only when the count of visible failed tasks reaches exactly one, so later
                // failures don't show more balloons; the notification timer handles the repeats.
                if (VisibleFailedTasks().Count() == 1)
                {
                    WarnPendingFailedTasks();
                }

                SavePendingTasksToFile();
            }
            // Hidden tasks are stored but not announced.
            if (PendingTaskAdded != null && !task.Hidden)
            {
                PendingTaskAdded(this, new PendingTasksEventArgs(task));
            }
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ApplyAutoPendingTasks(IntPtr.Zero);
        }

        /// <summary>
        /// Repeats the warning while any visible failed task remains and stops the timer once none
        /// does. The next first failure restarts it through WarnPendingFailedTasks.
        /// </summary>
        private void NotificationTimerElasped(object sender, ElapsedEventArgs e)
        {
            var hasVisibleFailedTask = false;
            lock (_pendingTasksLock)
            {
                if (VisibleFailedTasks().Any())
                {
                    hasVisibleFailedTask = true;
                }
            }

            if (hasVisibleFailedTask)
            {
                WarnPendingFailedTasks();
            }
            else
            {
                _notificationTimer.Stop();
            }
        }

        /// <summary>
        /// Shows the balloon with timeout int.MaxValue and starts the repeat timer, but only when a
        /// visible failed task has WarnOnFailure set.
        /// </summary>
        private void WarnPendingFailedTasks()
        {
            if (HasVisibleFailedTaskToWarn())
            {
                TrayNotifier.ShowBalloon(Resources.PendingTasksExist, TrayNotifier.PostType.Warning, int.MaxValue);
                _logger?.Log(
                    LogType.Warning,
                    "There are pending actions in the queue");

                StartNotificationTimer();
            }
        }

        private bool HasVisibleFailedTaskToWarn()
        {
            lock (_pendingTasksLock)
            {
                return _failedTasks.Exists(x => !x.Hidden && x.WarnOnFailure);
            }
        }

        /// <summary>
        /// Reduces an exception to the message of its innermost cause. For an AggregateException it
        /// writes one line per inner exception, each from that exception's own innermost cause. A
        /// null exception gives an empty string.
        /// </summary>
        private static string GetErrorMessageForException(Exception ex)
        {
            if (ex == null)
            {
                return "";
            }
            if (ex is AggregateException aggregateException)
            {
                var stringbuilder = new StringBuilder();
                foreach (var e in aggregateException.InnerExceptions)
                {
                    var inner = e;
                    while (inner.InnerException != null)
                    {
                        inner = inner.InnerException;
                    }

                    stringbuilder.AppendLine(StripStackTrace(inner.Message));
                }
                return stringbuilder.ToString();
            }

            var error = ex;
            while (error.InnerException != null)
            {
                error = error.InnerException;
            }
            return StripStackTrace(error.Message);
        }

        /// <summary>
        /// Records the message, moves the task from wherever it is into the failed list (saving and
        /// possibly warning), and gives it a clone of its SharedExecutionContext before re-adding
        /// it.
        /// </summary>
        private void UpdateTaskWithError(PendingTask pendingTask, Exception ex)
        {
            if (pendingTask == null)
            {
                return;
            }

            pendingTask.ErrorMessage = GetErrorMessageForException(ex);
            RemovePendingTask(pendingTask);
            pendingTask.SharedExecutionContext = pendingTask.SharedExecutionContext?.Clone();
            AddFailedTask(pendingTask);
        }

        /// <summary>
        /// Cuts the message at the first "\r\n   at ", where a .NET stack trace line starts. For
        /// example, "Boom\r\n   at X.Y()" becomes "Boom"; a message without that marker is returned
        /// whole.
        /// </summary>
        private static string StripStackTrace(string message)
        {
            var stackTraceIndex = message.IndexOf("\r\n   at ", StringComparison.OrdinalIgnoreCase);
            if (stackTraceIndex < 0)
            {
                stackTraceIndex = message.Length;
            }

            return message.Substring(0, stackTraceIndex);
        }

        /// <summary>
        /// Every concrete task type that can appear in the saved list has to be a known type for
        /// DataContractSerializer. Extra types from the internal constructor are merged in, and
        /// Union drops duplicates.
        /// </summary>
        private DataContractSerializer GetSerializer()
        {
            Type[] knownTypes =
            {
                typeof (PendingCommand),
                typeof (PendingDragDropSendTo),
                typeof (PendingAddFilesPhase2),
                typeof (PendingAddEmptyFoldersPhase2),
                typeof (WorkspaceMonitorPendingTask),
                typeof (WorkspaceMonitorPendingTaskFile),
                typeof (WorkspaceMonitorPendingTaskGroupedByProvider),
                typeof (ComputedOfflineChangesPendingTask),
                typeof (ComputedOfflineFoldersChangesPendingTask),
                typeof (SyncThenQueueSetLockStatusPendingTask),
                typeof (SetLockStatusPendingTask)
            };

            var allTypes = knownTypes;
            if (AdditionalTaskTypes != null)
            {
                allTypes = knownTypes.Union(AdditionalTaskTypes).ToArray();
            }

            return new DataContractSerializer(typeof(List<PendingTask>), allTypes);
        }

        /// <summary>
        /// Overwrites the save file with every task, pending and failed, hidden ones included.
        /// Callers hold _pendingTasksLock.
        /// </summary>
        private void SavePendingTasksToFile()
        {
            var serializer = GetSerializer();
            using (var xmlWriter = XmlWriter.Create(SaveFileName))
            {
                var pendingTasks = CombineTasks();
                SerializerWriteObject(serializer, xmlWriter, pendingTasks);
            }
        }

        /// <summary>
        /// On an ArgumentException it logs the non-empty error messages of all tasks joined with
        /// ";" and rethrows. Any failure while logging is ignored so the original exception still
        /// propagates.
        /// </summary>
        private void SerializerWriteObject(
            DataContractSerializer serializer,
            XmlWriter xmlWriter,
            List<PendingTask> pendingTasks)
        {
            try
            {
                serializer.WriteObject(xmlWriter, pendingTasks);
            }
            catch (ArgumentException ex)
            {
                try
                {
                    var errorMessage = pendingTasks.Select(pt => pt.ErrorMessage).Where(em => !string.IsNullOrEmpty(em));
                    var allErrors = string.Join(";", errorMessage);
                    _logger?.Log(LogType.Error, null, null, ex, "CDX-16130: ArugmentException during PendingTask serialization: {ErrorMessages}", allErrors);
                }
                catch
                {
                    // ignored
                }

                throw;
            }
        }

        private void FireTaskRemoved(PendingTask task)
        {
            PendingTaskRemoved?.Invoke(this, new PendingTasksEventArgs(task));
        }

        private void FireTaskAdded(PendingTask task)
        {
            PendingTaskAdded?.Invoke(this, new PendingTasksEventArgs(task));
        }

        /// <summary>
        /// Hidden tasks are reported to listeners as removed and unhidden ones as added; the saved
        /// file keeps both either way.
        /// </summary>
        public void TaskHiddenUpdated(PendingTask task)
        {
            if (task.Hidden)
            {
                FireTaskRemoved(task);
            }
            else
            {
                FireTaskAdded(task);
            }
            SaveState();
        }

        /// <summary>
        /// Returns an empty list when the file does not exist. On a read failure, the first attempt
        /// asks the user; choosing DeleteFile deletes the file and retries without asking, which
        /// returns an empty list. Otherwise the error is logged and an ExitException is thrown.
        /// </summary>
        private List<PendingTask> LoadPendingTasksFromFile(bool showDialogOnError)
        {
            if (!File.Exists(SaveFileName))
            {
                return new List<PendingTask>();
            }

            try
            {
                var serializer = GetSerializer();
                using (var xmlReader = XmlReader.Create(SaveFileName))
                {
                    lock (_pendingTasksLock)
                    {
                        return (List<PendingTask>) serializer.ReadObject(xmlReader);
                    }
                }
            }
            catch (Exception ex)
            {
                if (showDialogOnError && _interactiveHandler.DeletePendingTasksOrContinue() == PendingTasksOption.DeleteFile)
                {
                    File.Delete(SaveFileName);
                    return LoadPendingTasksFromFile(showDialogOnError: false);
                }
                _logger?.Log(LogType.Error, null, null, ex, "Unable to deserialize Pending Task file: {FileName}", SaveFileName);

                throw new ExitException(
                    string.Format(
                        CultureInfo.CurrentCulture, 
                        Resources.ErrorReadingPendingShutdownException,
                        SaveFileName),
                    ex,
                    false);
            }
        }

        /// <summary>
        /// Safe to call more than once. Setting _disposed first stops StartNotificationTimer from
        /// starting the notification timer again.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            // Stop the timer
            _timer.Stop();
            _timer.Dispose();

            _notificationTimer.Stop();
            _notificationTimer.Dispose();
        }

        /// <summary>
        /// Collects the paths that visible tasks may upload for one provider, counting tasks with
        /// an empty DataSourceId as well. The task whose TaskId equals currentlyRunningTaskId is
        /// skipped.
        /// </summary>
        public HashSet<Autodesk.Common.IO.RelativePath> PotentialUploadListByProvider(Guid ProviderId, Guid currentlyRunningTaskId)
        {
            var pendingTasks = new List<Autodesk.Common.IO.RelativePath>();
            foreach (var pendingTask in AllPendingTasks())
            {
                if(pendingTask.DataSourceId == ProviderId || pendingTask.DataSourceId == Guid.Empty)
                {
                    if(!pendingTask.TaskId.Equals(currentlyRunningTaskId))
                    {
                        var paths = pendingTask.PotentialUploadFiles();
                        pendingTasks.AddRange(paths);
                    }
                }
            }
            var pendingTasksHash = new HashSet<Autodesk.Common.IO.RelativePath>();
            foreach (var task in pendingTasks.Distinct())
            {
                pendingTasksHash.Add(task);
            }
            return pendingTasksHash;
        }

        /// <summary>
        /// Collects the upload paths of visible lock-status tasks only, with no filtering by
        /// provider.
        /// </summary>
        public HashSet<Autodesk.Common.IO.RelativePath> PotentialUploadListFromLockingTasks()
        {
            var originalSet = new List<Autodesk.Common.IO.RelativePath>();
            var taskList = AllPendingTasks().Where(x => x is SyncThenQueueSetLockStatusPendingTask || x is SetLockStatusPendingTask);

            foreach (var pendingTask in taskList)
            {
                originalSet.AddRange(pendingTask.PotentialUploadFiles());
            }

            var pendingTasksHash = new HashSet<Autodesk.Common.IO.RelativePath>();
            foreach (var task in originalSet.Distinct())
            {
                pendingTasksHash.Add(task);
            }
            return pendingTasksHash;
        }

        /// <summary>
        /// Holds what Initialize supplies; the manager counts as initialised once this exists.
        /// </summary>
        private sealed class PendingTaskManagerInitialized
        {
            private readonly IDesktopConnectorServiceInternal _desktopConnectorService;
            public IFacilities Facilities { get; }

            public PendingTaskManagerInitialized(IDesktopConnectorServiceInternal service, IFacilities facilities)
            {
                Check.IsNotNull(service, nameof(service));
                Check.IsNotNull(facilities, nameof(facilities));
                Facilities = facilities;
                _desktopConnectorService = service;
            }

            /// <summary>
            /// A task is hidden exactly when the service reports no provider for its DataSourceId,
            /// and shown again when it does.
            /// </summary>
            public void UpdateTasksHidden(List<PendingTask> pendingTasks)
            {
                foreach (var pendingTask in pendingTasks)
                {
                    if (_desktopConnectorService.ProviderExists(pendingTask.DataSourceId))
                    {
                        pendingTask.Hidden = false;
                    }
                    else
                    {
                        pendingTask.Hidden = true;
                    }
                }
            }
        }
    }
}
