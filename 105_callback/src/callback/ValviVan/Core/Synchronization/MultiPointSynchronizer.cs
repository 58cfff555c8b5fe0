/*
 * Coordinates file synchronization between two or more registered endpoints through a shared state
 * provider, which stores detected changes, the jobs built from them and each endpoint's state
 * entries. Endpoint event sinks save changes into the provider. A loop started by Start waits
 * until changes have been quiet for EventsGroupingTimeout, then groups them by source endpoint and
 * parent path into one job per group and writable destination, and hands each job to its
 * destination endpoint. When nothing is pending, the loop cross-checks endpoint states, queues
 * corrective changes and runs idle callbacks. Stop and DoRunJobs signal the loop through wait
 * handles, and static helpers escape names into file names and back.
 */
using callback.ValviVan.Core.Utilities;
using SqlNado;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace callback.ValviVan.Core.Synchronization
{
    /// <summary>
    /// Endpoints must be added while the synchronizer is not started. Many members call
    /// CheckStateReadOnly first, so an instance opened over a read-only state mainly serves lookups
    /// such as GetSources and GetEndPoint.
    /// </summary>
    public class MultiPointSynchronizer : IDisposable
    {
        /// <summary>
        /// Raised when a job is about to run on its destination endpoint, and when
        /// EnsureParentCreationJob changes a job's error state. Code outside this class raises it
        /// through the internal single-argument OnJobChanged.
        /// </summary>
        public event EventHandler<SyncJobChangedEventArgs> JobChanged;
        public event EventHandler<EventArgs> Starting;
        public event EventHandler<EventArgs> Started;
        public event EventHandler<EventArgs> Stopping;
        public event EventHandler<EventArgs> Stopped;

        /// <summary>
        /// Static, so one handler applies to every synchronizer in the process.
        /// EscapeNameToFileName and UnescapeFileNameToName use it whenever their useHandler
        /// argument is true.
        /// </summary>
        public static IFileNameEscapeHandler FileNameEscapeHandler { get; set; }

        /// <summary>
        /// Endpoints in the order they were added. AddEndPoint derives each endpoint's
        /// PriorityAsSource from its position in this list.
        /// </summary>
        private readonly ConcurrentList<EndPointSynchronizer> _endPoints = new ConcurrentList<EndPointSynchronizer>();
        /// <summary>
        /// Pending idle callbacks keyed by caller-supplied or generated keys. RunIdleTasks removes
        /// each one before running it, so an action runs at most once per registration.
        /// </summary>
        private readonly ConcurrentDictionary<string, IdleTaskOptions> _idleTasks = new ConcurrentDictionary<string, IdleTaskOptions>();

        private bool _disposedValue = false;
        /// <summary>
        /// Count of jobs currently inside RunJobAsync, changed only through Interlocked so parallel
        /// jobs can update it concurrently.
        /// </summary>
        private int _jobsRunning;

        /// <summary>
        /// AutoResetEvent index 0 in the loop's wait array. WaitAny reports it as index 0, which
        /// makes RunJobsLoop return false and ends RunJobs.
        /// </summary>
        private readonly AutoResetEvent _stop;
        /// <summary>
        /// Index 1 in the loop's wait array. Setting it only cuts short the loop's
        /// EventsGroupingTimeout wait so the next pass starts at once.
        /// </summary>
        private readonly AutoResetEvent _runJobs;
        /// <summary>
        /// Set by RunJobs after its loop exits. Stop waits on it to tell the caller whether the
        /// loop finished within the timeout.
        /// </summary>
        private readonly AutoResetEvent _stopped;

        /// <summary>
        /// Written by SyncEventsSink.OnChange each time a change is saved, and read by RunJobsLoop
        /// to hold back job building until changes have been quiet for EventsGroupingTimeout. It
        /// starts at DateTime.MinValue, so the first pass always finds enough time elapsed.
        /// </summary>
        private DateTime _lastChangeTime;
        /// <summary>
        /// True only when the constructor created the default provider itself, so Dispose disposes
        /// only a provider this instance owns.
        /// </summary>
        private readonly bool _disposeStateProvider;

        /// <summary>
        /// An identifier of null throws. The identifier also names the default SQLite state
        /// provider when no provider is supplied.
        /// </summary>
        public MultiPointSynchronizer(string identifier, ISyncStateProvider stateProvider = null, MultiPointSynchronizerOptions options = null)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException(nameof(identifier));
            }
            LastJobCreationDate = DateTime.Now;

            Identifier = identifier;

            // A caller-supplied provider stays owned by the caller.
            _disposeStateProvider = stateProvider == null;
            Options = options ?? new MultiPointSynchronizerOptions();

            // The "logger" property handed to the default provider is null when tracing is off. It
            // is a level-filtering StateLogger when a logger is configured, and the bool true
            // otherwise; the provider decides what true means.
            object logger = null;            

            if (Options.StateProviderTraceLevel != TraceLevel.Off)
            {
                if (Options.Logger != null)
                {
                    logger = new StateLogger
                    {
                        _logger = Options.Logger,
                        _level = Options.StateProviderTraceLevel
                    };
                }
                else
                {
                    logger = true;
                }
            }
            // Properties are consumed only by GetDefaultSyncStateProvider, so they have no effect
            // when a provider is passed in.
            var properties = new Dictionary<string, object>
            {
                { "backup", Options.BackupState },
                { "logger", logger }
            };

            // A read-only state is opened with the SQLite read-only flag. CheckStateReadOnly then
            // blocks most operations on this instance.
            if (Options.IsStateReadOnly)
            {
                properties["options"] = SQLiteOpenOptions.SQLITE_OPEN_READONLY;
            }

            // Applied last, so any entry here replaces the built-in "backup", "logger" or
            // "options" values. For example, a "backup" entry set to false overrides
            // Options.BackupState.
            foreach (var property in Options.StateProviderProperties)
            {
                properties[property.Key] = property.Value;
            }

            // Settings are copied from Options into get-only properties here. Changing Options
            // after construction does not change these values.
            StateProvider = stateProvider ?? GetDefaultSyncStateProvider(identifier, properties);
            Logger = Options.Logger;
            CompletionOnDisposeWaitTimeout = Options.CompletionOnDisposeWaitTimeout;
            EventsGroupingTimeout = Options.EventsGroupingTimeout;
            IdleTasksTimeout = Options.IdleTasksTimeout;
            JobMaximumErrorCount = Options.JobMaximumErrorCount;
            ChecksEntryIdsUnicity = Options.ChecksEntryIdsUnicity;
            IsStateReadOnly = Options.IsStateReadOnly;
            ContentMover = NewContentMover();

            // All three events start unsignalled. RunJobs resets the first two again before its
            // loop begins.
            _stop = new AutoResetEvent(false);
            _runJobs = new AutoResetEvent(false);
            _stopped = new AutoResetEvent(false);

            // Asks the provider for its file path through the generic command channel. A provider
            // that returns no string simply skips this log line.
            var fpath = StateProvider.ExecuteCommand(new Dictionary<string, object> { { "command", "filepath" } }) as string;
            if (fpath != null)
            {
                Log(TraceLevel.Info, "State Provider file path: " + fpath);
            }

            Log(TraceLevel.Info, "Options.BackupState: " + Options.BackupState.ToString());
            Log(TraceLevel.Info, "Options.ChecksEntryIdsUnicity: " + Options.ChecksEntryIdsUnicity.ToString());
            Log(TraceLevel.Info, "Options.CompletionOnDisposeWaitTimeout: " + Options.CompletionOnDisposeWaitTimeout.ToString());
            Log(TraceLevel.Info, "Options.ContentDownloaderPath: " + Options.ContentDownloaderPath);
            Log(TraceLevel.Info, "Options.EventsGroupingTimeout: " + Options.EventsGroupingTimeout.ToString());
            Log(TraceLevel.Info, "Options.IdleTasksTimeout: " + Options.IdleTasksTimeout.ToString());
            Log(TraceLevel.Info, "Options.IsStateReadOnly: " + Options.IsStateReadOnly.ToString());
            Log(TraceLevel.Info, "Options.JobMaximumErrorCount: " + Options.JobMaximumErrorCount.ToString());
            Log(TraceLevel.Info, "Options.MaximumNumberOfJobsInParallel: " + Options.MaximumNumberOfJobsInParallel.ToString());
            Log(TraceLevel.Info, "Options.StateProviderProperties: " + string.Join(" | ", Options.StateProviderProperties.Select(kv => kv.Key + ": " + (kv.Value?.ToString()))));
            Log(TraceLevel.Info, "Options.StateProviderTraceLevel: " + Options.StateProviderTraceLevel.ToString());
            Log(TraceLevel.Info, "Options.ResolveLockingProcesses: " + Options.ResolveLockingProcesses.ToString());
            Log(TraceLevel.Info, "Options.RunJobsInParallel: " + Options.RunJobsInParallel.ToString());
            Log(TraceLevel.Info, "Options.StartRunJobsInSameThread: " + Options.StartRunJobsInSameThread.ToString());
            Log(TraceLevel.Info, "Options.TemporaryEntryExtension: " + Options.TemporaryEntryExtension);
        }

        public string Identifier { get; }
        public ISyncStateProvider StateProvider { get; }
        public MultiPointSynchronizerOptions Options { get; }
        public bool IsStateReadOnly { get; }
        public ContentMover ContentMover { get; }
        public int CompletionOnDisposeWaitTimeout { get; }

        public virtual bool ChecksEntryIdsUnicity { get; }

        public virtual void Log(TraceLevel level, object value, [CallerMemberName] string methodName = null)
        {
            Logger?.Log(level, value, methodName);
        }

        public ILogger Logger { get; set; }
        public bool IsStarted { get; private set; }

        public int EventsGroupingTimeout { get; }
        public int IdleTasksTimeout { get; }

        public int JobMaximumErrorCount { get; } 

        /// <summary>
        /// Lets endpoint-side code raise JobChanged with this synchronizer as sender.
        /// </summary>
        internal void OnJobChanged(SyncJobChangedEventArgs e) => OnJobChanged(this, e);

        /// <summary>
        /// Exposes the concurrent list itself as read-only; callers see endpoints added or removed
        /// later.
        /// </summary>
        public IReadOnlyList<EndPointSynchronizer> EndPoints => _endPoints;


        /// <summary>
        /// The On* methods raise their events with the given sender. Overrides can add behavior but
        /// must call the base method for subscribers to be notified.
        /// </summary>
        protected virtual void OnStarting(object sender, EventArgs e)
        {
            Starting?.Invoke(sender, e);
        }

        protected virtual void OnStarted(object sender, EventArgs e)
        {
            Started?.Invoke(sender, e);
        }

        protected virtual void OnStopping(object sender, EventArgs e)
        {
            Stopping?.Invoke(sender, e);
        }

        protected virtual void OnStopped(object sender, EventArgs e)
        {
            Stopped?.Invoke(sender, e);
        }

        protected virtual void OnJobChanged(object sender, SyncJobChangedEventArgs e)
        {            
            JobChanged?.Invoke(sender, e);
        }

        public override string ToString() => Identifier;

        /// <summary>
        /// Throws when the state is read-only, the instance is disposed, or the endpoints cannot
        /// form a source and a different destination. It then raises Starting, starts the
        /// endpoints, refreshes their state, starts event monitoring and launches the job loop.
        /// </summary>
        public virtual void Start()
        {
            CheckStateReadOnly();

            CheckDisposed();

            // MinimumEndPointCount is 2 by default, so a single endpoint is rejected even if it
            // can both read and write.
            if (EndPoints.Count < MinimumEndPointCount)
            {
                throw new SynchronizationException("SYN0004: Cannot start synchronizing as there is zero or one EndPoint only added to the synchronizer.");
            }

            var withReadFileSystem = EndPoints.Where(ep => ep.FileSystemRead != null).ToArray();
            if (withReadFileSystem.Length == 0)
            {
                throw new SynchronizationException("SYN0005: Cannot start synchronizing as there is no EndPoint associated with a readable file system.");
            }

            var withWriteFileSystem = EndPoints.Where(ep => ep.FileSystemWrite != null || ep.FileSystemWriteAsync != null).ToArray();
            if (withWriteFileSystem.Length == 0)
            {
                throw new SynchronizationException("SYN0006: Cannot start synchronizing as there is no EndPoint associated with a writable file system.");
            }

            // Example: endpoints A (read and write) and B (neither) pass the two checks above, but
            // A would only copy to itself, so this rejects them.
            if (withReadFileSystem.Length == 1 && withWriteFileSystem.Length == 1 && withReadFileSystem[0] == withWriteFileSystem[0])
            {
                throw new SynchronizationException("SYN0007: Cannot start synchronizing as there is only one EndPoint associated with a readable file system and a writable file system.");
            }

            OnStarting(this, System.EventArgs.Empty);

            // The order matters: endpoints start, then UpdateEndPoints records a full enumeration
            // as the baseline, and only then does event monitoring begin. Events raised during the
            // initial enumeration are therefore not captured as changes.
            StartEndPoints();

            UpdateEndPoints();

            StartEndPointsEventMonitoring();
                        
            // In same-thread mode Start returns only after the loop ends, which requires Stop from
            // another thread, so Started is raised after the loop ends.
            if (Options.StartRunJobsInSameThread)
            {
                RunJobs().Wait(); // Thread blocking during entire execution.
            }
            else
            {
                // The async lambda makes StartNew return a task of a task, and the LongRunning
                // thread is released at the lambda's first await. IsStarted becomes true only once
                // RunJobs starts running on that task.
                _ = Task.Factory.StartNew(async () =>
                {
                    await RunJobs().ConfigureAwait(false);
                }, TaskCreationOptions.LongRunning);
            }
            OnStarted(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// waitTimeout is in milliseconds: 0 polls the stopped signal once, a positive value waits
        /// up to that long, and a negative value skips waiting and returns false. The return value
        /// is true only when the loop signalled that it stopped in time.
        /// </summary>
        public virtual bool Stop(int waitTimeout = 0)
        {
            CheckStateReadOnly();

            CheckDisposed();

            OnStopping(this, System.EventArgs.Empty);

            // Monitoring stops before the endpoints and the loop, so no new changes are recorded
            // while shutdown proceeds.
            foreach (var endPointSync in EndPoints)
            {
                endPointSync.StopEventMonitoring();
            }

            StopEndPoints();

            // The loop observes this at its next WaitAny call, so a job pass already in progress
            // finishes before the loop exits.
            _stop.Set();

            // When RunJobs has not begun, or has already ended, there is nothing to wait for, and
            // the method reports false.
            if (IsStarted && waitTimeout >= 0)
            {
                var done = _stopped.WaitOne(waitTimeout);
                IsStarted = false;
                OnStopped(this, System.EventArgs.Empty);
                return done;
            }
            else
            {
                IsStarted = false;
                OnStopped(this, System.EventArgs.Empty);
                return false;
            }
        }

        /// <summary>
        /// Wakes the job loop early instead of letting it wait out EventsGroupingTimeout. Calling
        /// it when no loop is running only leaves the event set, and RunJobs resets it before
        /// starting.
        /// </summary>
        public virtual void DoRunJobs()
        {
            CheckStateReadOnly();

            _runJobs?.Set();
        }

        /// <summary>
        /// Re-enumerates every endpoint from its file system root with all children and no events,
        /// bringing each endpoint's stored state in line with its current contents.
        /// </summary>
        public virtual void UpdateEndPoints()
        {
            CheckStateReadOnly();

            foreach (var endPoint in EndPoints)
            {
                endPoint.UpdateState(endPoint.FileSystem.RootId, new SyncFileSystemEvent[] { }, new SyncEnumerateEntriesOptions { Level = EnumerationLevel.AllChildren });
            }
        }

        protected virtual void StartEndPoints()
        {
            CheckStateReadOnly();

            foreach (var endPointSync in EndPoints)
            {
                endPointSync.Start();
            }
        }

        protected virtual void StopEndPoints()
        {
            CheckStateReadOnly();

            foreach (var endPointSync in EndPoints)
            {
                endPointSync.Stop();
            }
        }

        protected virtual void StartEndPointsEventMonitoring()
        {
            CheckStateReadOnly();

            foreach (var endPointSync in EndPoints)
            {
                endPointSync.StartEventMonitoring();
            }
        }

        /// <summary>
        /// An empty list or a cancelled token returns at once. With RunJobsInParallel,
        /// TaskUtilities runs up to MaximumNumberOfJobsInParallel jobs at a time. Otherwise jobs
        /// run one by one in list order, and cancellation is checked between jobs.
        /// </summary>
        protected virtual async Task DoRunJobs(IReadOnlyList<StateSyncJob> jobs, CancellationToken cancellationToken)
        {
            if (jobs == null)
                throw new ArgumentNullException(nameof(jobs));

            if (jobs.Count == 0)
                return;

            if (cancellationToken.IsCancellationRequested)
                return;

            if (Options.RunJobsInParallel)
            {
                await TaskUtilities.RunTasksInParallel(jobs, this.RunJobAsync, cancellationToken, this.Options.MaximumNumberOfJobsInParallel).ConfigureAwait(false);
            }
            else
            {
                foreach (var job in jobs)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    await RunJobAsync(job, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Adapts CompareEntriesForStateSynchronization to endpoint/entry pairs, so
        /// OrderByDescending can pick the preferred source entry for one path.
        /// </summary>
        class PathDiffComparer : IComparer<EndPointEntry>
        {
            readonly MultiPointSynchronizer _mps;
            public PathDiffComparer(MultiPointSynchronizer mps)
            {
                _mps = mps;
            }

            public int Compare(EndPointEntry x, EndPointEntry y) => _mps.CompareEntriesForStateSynchronization(x.Entry, y.Entry);
        }

        /// <summary>
        /// Collects the endpoint/entry pairs found to disagree about one relative path.
        /// </summary>
        class PathDiff
        {
            public HashSet<EndPointEntry> Entries;
            public PathDiff()
            {
                Entries = new HashSet<EndPointEntry>();
            }
        }

        /// <summary>
        /// Pairs a state entry with the endpoint that holds it. Equals compares only the
        /// Synchronizer, not the entry.
        /// </summary>
        class EndPointEntry : IEquatable<EndPointEntry>
        {
            public EndPointSynchronizer Synchronizer;
            public StateEntry Entry;

            public bool Equals(EndPointEntry other) => other != null && Synchronizer == other.Synchronizer;

            public override string ToString() => Synchronizer?.ToString() + " " + Entry?.ToString();
        }

        /// <summary>
        /// Runs one pass of the job loop and returns false when the stop event fired. It returns
        /// true when the wait was ended by DoRunJobs or by the timeout.
        /// </summary>
        private async Task<bool> RunJobsLoop(WaitHandle[] handles)
        {
            var delta = (DateTime.Now - _lastChangeTime).TotalMilliseconds; // Allow some time for fsw to detect event...
            // Example with EventsGroupingTimeout = 1000: a change saved 400 ms ago skips job
            // building this pass, but jobs already stored still run.
            bool elapsedEnough = delta > EventsGroupingTimeout;
            if (elapsedEnough)
            {
                // Organize changes into job logically. Changes and job states are created and maintained into the provider.
                BuildNewJobs();
            }

            // Perform all new jobs.
            var jobs = StateProvider.EnumerateJobs().ToArray();
            await DoRunJobs(jobs, CancellationToken.None).ConfigureAwait(false);
                        
            // Ensure states are all synchrones by generating incremental that will result in job creation
            if (elapsedEnough && jobs.Length == 0)
            {
                // Only checked when job building ran, no jobs were pending and no changes are
                // pending. State checks therefore never race with work still queued.
                if (!StateProvider.EnumerateChanges().Any())
                {
                    SynchronizeStates();
                }
            }

            // Wait a little to see if something in the background appeared to avoid a restart of the loop.
            var index = WaitHandle.WaitAny(handles, EventsGroupingTimeout);
            // WaitAny returns the index of the signalled handle, or WaitHandle.WaitTimeout on
            // timeout. Only index 0, the stop event, ends the loop.
            if (index == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Compares every endpoint's stored entries path by path, using case-insensitive relative
        /// paths. Paths missing on some endpoints get a Created change from a source that has them.
        /// Paths present everywhere but differing get a Changed or ContentChanged change from the
        /// entry preferred by CompareEntriesForStateSynchronization. The queued changes become jobs
        /// on later loop passes.
        /// </summary>
        protected virtual void SynchronizeStates()
        {
            CheckStateReadOnly();

            if (EndPoints.Count < MinimumEndPointCount)
                return;

            var orphans = new List<StateEntry>();
            // Keys ignore case, so "A.txt" on one endpoint and "a.txt" on another are treated as
            // the same path.
            var endpointByPath = new Dictionary<string, List<EndPointEntry>>(StringComparer.OrdinalIgnoreCase);
            var epss = EndPoints.ToArray();
            foreach (var endpoint in epss)
            {
                foreach (var entry in endpoint.EnumerateStateEntries())
                {
                    if (entry.RelativeFilePath == null) // This entry is orphan, shouldn't happen but deal with it anyway.
                    {
                        orphans.Add(entry);
                    }
                    else
                    {
                        List<EndPointEntry> endpointEntries;
                        if (!endpointByPath.TryGetValue(entry.RelativeFilePath, out endpointEntries))
                        {
                            endpointEntries = new List<EndPointEntry>();
                            endpointByPath[entry.RelativeFilePath] = endpointEntries;
                        }

                        var df = new EndPointEntry
                        {
                            Synchronizer = endpoint,
                            Entry = entry
                        };
                        endpointEntries.Add(df);
                    }
                }
            }

            // Orphans are entries with no relative path. They are deleted from the state provider
            // before any comparison.
            foreach (var e in orphans)
            {
                Log(TraceLevel.Warning, "Deleting orphan state entry:" + e.Entry.Trace(), nameof(SynchronizeStates));
                e.Synchronizer.StateProvider.DeleteEntries(e.Synchronizer, e.Entry.Id);
            }

            var deltaConcurrency = new Dictionary<string, PathDiff>();
            var deltaContent = new Dictionary<string, PathDiff>();
            foreach (var kv in endpointByPath)
            {
                // A path seen on fewer endpoints than exist is missing somewhere. Example: with
                // three endpoints and a path known to two, the count is 2 against 3.
                if (kv.Value.Count != epss.Length)
                {
                    foreach (var destEP in epss)
                    {
                        // Sources are searched only among the endpoints that already hold the
                        // path, and the first one in GetSources order is used.
                        var source = GetSources(kv.Key, kv.Value.Select(k => k.Synchronizer)).FirstOrDefault();
                        if (source == null)
                        {
                            Log(TraceLevel.Warning, $"Cannot find suitable source for path '{kv.Key}'.", nameof(SynchronizeStates));
                        }
                        else if (source.Synchronizer != destEP)
                        {
                            // The Created change is recorded on the source endpoint, so
                            // BuildNewJobs later creates jobs toward every other writable
                            // endpoint.
                            var path = source.Synchronizer.GetEntryFilePath(source.Entry);
                            if (path == null)
                            {
                                Log(TraceLevel.Warning, $"Cannot determine entry '{source.Entry?.ToString()}' file path.", nameof(SynchronizeStates));
                            }
                            else
                            {
                                var change = source.Synchronizer.AddSyncChange(SyncFileSystemEventType.Created, source.Entry, null, null, path);
                                if (change != null)
                                {
                                    Log(TraceLevel.Warning, $"Added Created sync change for missing entry path '{kv.Key}' in endpoint '{destEP}' from source endpoint '{source.Synchronizer}'.", nameof(SynchronizeStates));
                                }
                            }
                        }
                    }
                    // Missing paths are handled only through the Created change, so they skip the
                    // pairwise comparison below.
                    continue;
                }

                // Every ordered pair is compared from both endpoints' points of view. An
                // endpoint's own HasEntryChanged logic can therefore flag a difference the other
                // endpoint would not.
                for (int i = 0; i < kv.Value.Count; i++)
                {
                    for (int j = 0; j < kv.Value.Count; j++)
                    {
                        if (i == j)
                            continue;

                        var leftEntry = kv.Value[i].Entry.Entry;
                        var rightEntry = kv.Value[j].Entry.Entry;
                        var leftVersion = leftEntry.ContentVersion;
                        var rightVersion = rightEntry.ContentVersion;

                        // ContentVersion values are cleared during the comparison so differing
                        // version values between endpoints are not counted as a change. The
                        // finally block restores them even if a comparison throws.
                        leftEntry.ContentVersion = null;
                        rightEntry.ContentVersion = null;

                        try
                        {

                            // A metadata change takes precedence. A pair is placed in the content
                            // set only when HasEntryChanged reports nothing for either side.
                            if (kv.Value[i].Synchronizer.HasEntryChanged(leftEntry, rightEntry) || kv.Value[j].Synchronizer.HasEntryChanged(rightEntry, leftEntry))
                            {
                                PathDiff pathDiff;
                                if (!deltaConcurrency.TryGetValue(kv.Key, out pathDiff))
                                {
                                    pathDiff = new PathDiff();
                                    deltaConcurrency.Add(kv.Key, pathDiff);
                                }
                                pathDiff.Entries.Add(kv.Value[i]);
                                pathDiff.Entries.Add(kv.Value[j]);
                            }
                            else if (kv.Value[i].Synchronizer.HasEntryContentChanged(leftEntry, rightEntry) || kv.Value[j].Synchronizer.HasEntryContentChanged(rightEntry, leftEntry))
                            {
                                PathDiff pathDiff;
                                if (!deltaContent.TryGetValue(kv.Key, out pathDiff))
                                {
                                    pathDiff = new PathDiff();
                                    deltaContent.Add(kv.Key, pathDiff);
                                }
                                pathDiff.Entries.Add(kv.Value[i]);
                                pathDiff.Entries.Add(kv.Value[j]);
                            }
                        }
                        finally
                        {
                            leftEntry.ContentVersion = leftVersion;
                            rightEntry.ContentVersion = rightVersion;
                        }
                    }
                }
            }
           
            // For each differing path, the entry that compares highest wins: latest write time,
            // then latest creation time, then non-empty size, then lowest synchronization
            // priority. That entry's endpoint becomes the source of the corrective change.
            var pathComparer = new PathDiffComparer(this);
            foreach (var kv in deltaConcurrency)
            {
                var source = kv.Value.Entries.OrderByDescending(e => e, pathComparer).First();
                var change = source.Synchronizer.AddSyncChange(SyncFileSystemEventType.Changed, source.Entry.Entry, null, null, null);
                if (change != null)
                {
                    Log(TraceLevel.Warning, $"Added Changed sync change for path '{kv.Key}' from source endpoint '{source.Synchronizer}'.", nameof(SynchronizeStates));
                }
            }
            foreach (var kv in deltaContent)
            {
                var source = kv.Value.Entries.OrderByDescending(e => e, pathComparer).First();
                var change = source.Synchronizer.AddSyncChange(SyncFileSystemEventType.ContentChanged, source.Entry.Entry, null, null, null);
                if (change != null)
                {
                    Log(TraceLevel.Warning, $"Added ContentChanged sync change for path '{kv.Key}' from source endpoint '{source.Synchronizer}'.", nameof(SynchronizeStates));
                }
            }
        }

        /// <summary>
        /// Orders two entries for the same relative path and throws if the paths differ ignoring
        /// case. A positive result means the left entry is the better source.
        /// </summary>
        protected virtual int CompareEntriesForStateSynchronization(StateEntry leftEntry, StateEntry rightEntry)
        {
            if (leftEntry == null)
                throw new ArgumentNullException(nameof(leftEntry));
            if (rightEntry == null)
                throw new ArgumentNullException(nameof(rightEntry));

            if (!leftEntry.RelativeFilePath.EqualsIgnoreCase(rightEntry.RelativeFilePath))
                throw new InvalidOperationException(); // up to caller to assure the left/right entries are the proper ones.

            // Newer LastWriteTime decides first. Example: a left entry written at 10:05 against a
            // right one at 10:00 returns a positive value.
            int ret = leftEntry.Entry.LastWriteTime.CompareTo(rightEntry.Entry.LastWriteTime);
            if (ret != 0)
                return ret;

            // With equal write times, the later creation time wins.
            ret = leftEntry.Entry.CreationTime.CompareTo(rightEntry.Entry.CreationTime);
            if (ret != 0)
                return ret;

            // With equal timestamps, an entry with content beats an empty one. Two empty or two
            // non-empty entries fall through to endpoint priority.
            if (leftEntry.Entry.Size == 0 && rightEntry.Entry.Size > 0)
                return -1;
            if (leftEntry.Entry.Size > 0 && rightEntry.Entry.Size == 0)
                return 1;

#pragma warning disable CA1062 // Validate arguments of public methods
            // Negated so that a lower SynchronizationStatePriority ranks higher. Example:
            // priorities 1 and 2 give 1.CompareTo(2) = -1, negated to 1, so the left entry with
            // priority 1 wins.
            return -leftEntry.Synchronizer.SynchronizationStatePriority.CompareTo(rightEntry.Synchronizer.SynchronizationStatePriority);
#pragma warning restore CA1062 // Validate arguments of public methods
        }

        /// <summary>
        /// Builds the candidate sources for a relative path from endpoints that have a readable
        /// file system and a stored entry for it. A null endpoint list means all endpoints. An
        /// empty result means no endpoint can supply the path.
        /// </summary>
        public virtual IReadOnlyList<SyncEntrySource> GetSources(string relativeFilePath, IEnumerable<EndPointSynchronizer> endpoints = null)
        {
            if (relativeFilePath == null)
                throw new ArgumentNullException(nameof(relativeFilePath));

            endpoints = endpoints ?? EndPoints;
            var entries = new List<SyncEntrySource>();
            foreach (var endpoint in endpoints.Where(e => e.FileSystemRead != null))
            {
                var entry = endpoint.StateProvider.GetEntryByFilePath(endpoint, relativeFilePath);
                if (entry == null)
                    continue;

                entries.Add(new SyncEntrySource(endpoint, entry));
            }

            // Sort the entries to find the most suitable source of file content
            entries.Sort();

            // The list has been ordered by SyncEntrySource's own comparison, so callers treat the
            // first element as the preferred source.
            return entries;
        }

        /// <summary>
        /// Runs the job loop until the stop event fires, then sets the stopped event and clears
        /// IsStarted. Start calls it either blocking or on a background task.
        /// </summary>
        protected async Task RunJobs()
        {
            CheckStateReadOnly();

            IsStarted = true;

            var handles = new WaitHandle[] { _stop, _runJobs };

            // Clears signals left from before this run, such as an earlier Stop or DoRunJobs. A
            // stale stop signal would otherwise end the new loop on its first wait.
            _stop.Reset();
            _runJobs.Reset();

            while (true)
            {
                // Organize changes into process state states and look for suitable endpoints to manage and perform process.
                try
                {
                    bool run = await RunJobsLoop(handles).ConfigureAwait(false);
                    if (!run)
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    // Any exception from a pass is logged and the loop continues, so one failing
                    // job or provider call does not end synchronization.
                    Log(TraceLevel.Warning, "Error running jobs loop: " + e?.ToString());

                    // Pauses before the next pass, so a repeating failure does not spin the loop.
                    bool stopLoop;
                    try
                    {
                        // A disposed instance ends the loop. An ObjectDisposedException from
                        // WaitAny means the handles were already disposed, and it also ends the
                        // loop.
                        stopLoop = _disposedValue || WaitHandle.WaitAny(handles, EventsGroupingTimeout) == 0;
                    }
                    catch (ObjectDisposedException)
                    {
                        stopLoop = true;
                    }

                    if (stopLoop)
                    {
                        break;
                    }
                }
            }

            // The stop event is not the only way out. Both exits reach here, so a waiting Stop is
            // released either way.
            _stopped.Set();
            IsStarted = false;
        }

        /// <summary>
        /// Removes every stored job with at least one recorded error. Their changes are not touched
        /// by this method.
        /// </summary>
        public virtual void DeleteErroredJobs()
        {
            CheckStateReadOnly();

            foreach (var job in StateProvider.EnumerateJobs().ToArray())
            {
                if (job.ErrorCount > 0)
                {
                    StateProvider.DeleteJobs(job.Id);
                }
            }
        }

        public int JobsRunning => _jobsRunning;

        /// <summary>
        /// Runs one stored job on the endpoint named by its EventEndPointIdentifier, which
        /// BuildNewJobs sets to the destination. An unknown endpoint logs a warning and skips the
        /// job without raising JobChanged.
        /// </summary>
        protected virtual async Task RunJobAsync(StateSyncJob jobState, CancellationToken cancellationToken)
        {
            if (jobState == null)
                throw new ArgumentNullException(nameof(jobState));

            CheckStateReadOnly();

            var ep = GetEndPoint(jobState.EventEndPointIdentifier);
            if (ep == null)
            {
                Log(TraceLevel.Warning, "EndPoint '" + jobState.EventEndPointIdentifier + "' cannot be found. Cannot run job " + jobState.Trace() + ".");
                return;
            }

            // SyncJob binds the stored job state to its endpoint for the run and is the object
            // reported to JobChanged listeners.
            var job = new SyncJob(ep, jobState);

            OnJobChanged(new SyncJobChangedEventArgs(SyncJobChangedEventType.Run, job));
            
            // The counter is decremented in finally, so a failing job still frees its slot for
            // JobsRunning and the idle-task check.
            Interlocked.Increment(ref _jobsRunning);
            try
            {
                await ep.RunJobAsync(job, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                Interlocked.Decrement(ref _jobsRunning);
            }            
        }

        /// <summary>
        /// Places a change in a group keyed by path. A directory change groups at its own path. A
        /// file change joins a group at its own path if one exists, otherwise it joins or creates
        /// the group at its parent path, with the root path used when there is no parent.
        /// </summary>
        protected virtual void GroupChange(StateSyncChange change, IDictionary<PathSegmentList, StateSyncChangeGroup> groupsByPath)
        {
            if (change == null)
                throw new ArgumentNullException(nameof(change));

            if (groupsByPath == null)
                throw new ArgumentNullException(nameof(groupsByPath));

            StateSyncChangeGroup group;
            var path = change.FilePathSegments;
            if (!groupsByPath.TryGetValue(path, out group))
            {
                // Example in path order: directory "a" creates group "a", then file "a/b.txt"
                // finds no group at its own path and joins "a" through its parent. A file whose
                // parent has no group creates that parent group and becomes its RootChange.
                if (change.IsDirectory)
                {
                    group = new StateSyncChangeGroup();
                    group.RootChange = change;
                    groupsByPath[path] = group;
                }
                else
                {
                    var parentPath = change.FilePathSegments.Parent ?? PathSegmentList.Empty;
                    if (!groupsByPath.TryGetValue(parentPath, out group))
                    {
                        group = new StateSyncChangeGroup();
                        group.RootChange = change;
                        groupsByPath[parentPath] = group;
                    }
                }
            }
            group.Changes.Add(change);
        }

        /// <summary>
        /// Turns all pending changes into stored jobs, then runs eligible idle tasks. Changes are
        /// grouped per source endpoint identifier. Each group then becomes one job per writable
        /// endpoint other than the source. Job counts drive LastJobCreationDate and
        /// NoJobCreatedRunCount.
        /// </summary>
        protected virtual void BuildNewJobs()
        {
            CheckStateReadOnly();

            var groupsByIdentifierPath = new Dictionary<string, Dictionary<PathSegmentList, StateSyncChangeGroup>>(StringComparer.OrdinalIgnoreCase);
            var changes = StateProvider.EnumerateChanges().OrderBy(c => c.FilePathSegments).ToArray(); // order by file path is important as changes
                                                                                                       // are processed in order by created date, so on the DB side,
                                                                                                       // changes must have the same ordering logic (ex: deletion of a folder).
            foreach (var change in changes)
            {
                // The provider must return only changes not yet claimed by a job. A Started change
                // here means a provider fault, so the method throws before grouping anything.
                if (change.Status == ChangeStatus.Started)
                    throw new SynchronizationException("SYN0002: Implementation of " + nameof(ISyncStateProvider) + " is incorrect as it returns " + nameof(ChangeStatus.Started) + " changes when requesting " + nameof(ChangeStatus.New) + " ones.");

                Dictionary<PathSegmentList, StateSyncChangeGroup> groupsByPath;
                // Group dictionaries are kept per source endpoint, so changes from different
                // endpoints never share a job even when their paths match.
                if (!groupsByIdentifierPath.TryGetValue(change.EventEndPointIdentifier, out groupsByPath))
                {
                    groupsByPath = new Dictionary<PathSegmentList, StateSyncChangeGroup>();
                    groupsByIdentifierPath.Add(change.EventEndPointIdentifier, groupsByPath);
                }

                GroupChange(change, groupsByPath);                
            }
            // Checks that an overridden GroupChange placed every change in exactly one group.
            // Example: 10 changes with only 9 grouped throws SYN0031.
            int groupedCount = 0;
            foreach (var kv in groupsByIdentifierPath) { foreach (var kv2 in kv.Value) { groupedCount += kv2.Value.Changes.Count; } }
            if (groupedCount != changes.Length)
                throw new SynchronizationException($"SYN0031: Implementation of {nameof(GroupChange)} is incorrect as some changes were not grouped (total: {changes.Length.ToString()} grouped: {groupedCount.ToString()}).");

            var count = 0;

            foreach (var kv in groupsByIdentifierPath)
            {
                // Group the changes by paths to perform also multiple changes at once and optimize runs
                string identifier = kv.Key;
                var groupsByPath = kv.Value;

                // Destinations are the writable endpoints other than the source. Example: A, B and
                // C all writable, with changes from A in two groups, yields 2 destinations × 2
                // groups = 4 jobs.
                var destinationEndPoints = EndPoints.Where(e => (e.FileSystemWrite != null || e.FileSystemWriteAsync != null) && !e.Identifier.EqualsIgnoreCase(identifier));
                // Set once any destination exists. Without one, the changes stay unclaimed and are
                // only logged below.
                bool createdAtLeastAJob = false;
                foreach (var destinationEndPoint in destinationEndPoints)
                {
                    createdAtLeastAJob = true;
                    
                    foreach (var group in groupsByPath.Values)
                    {
                        // The job is addressed to the destination. RunJobAsync later resolves it
                        // through EventEndPointIdentifier.
                        var stateJob = new StateSyncJob();
                        stateJob.EventEndPointIdentifier = destinationEndPoint.Identifier;

                        Log(TraceLevel.Verbose, "Creating job(" + destinationEndPoint.Identifier + ") Id " + stateJob.Id.ToString("N") + ".");

                        var context = NewContext(this);
                        if (context == null)
                            throw new InvalidOperationException();

                        bool saved = false;

                        // The change status updates, job-change links and job save run inside one
                        // provider transaction. An exception rolls them all back, and the
                        // exception escapes to the job loop.
                        RunInStateTransaction(context, () =>
                        {
                            DateTime min = DateTime.MaxValue;
                            DateTime max = DateTime.MinValue;

                            foreach (var change in group.Changes)
                            {
                                var jobChange = new StateSyncJobChange();
                                jobChange.JobId = stateJob.Id;
                                jobChange.ChangeId = change.Id;
                                // Marking each change Started keeps it out of the New changes
                                // returned by the next EnumerateChanges. With several
                                // destinations, the same change is linked to one job per
                                // destination.
                                change.Status = ChangeStatus.Started;
                                StateProvider.SaveChange(change);
                                StateProvider.SaveJobChange(jobChange);

                                if (change.EventTime < min)
                                    min = change.EventTime;

                                if (change.EventTime > max)
                                    max = change.EventTime;

                                Log(TraceLevel.Verbose, " Creating jobChange(" + destinationEndPoint.Identifier + ") on change " + change.Trace() + ".");
                            }

                            stateJob.FirstEventTime = min;
                            stateJob.LastEventTime = max;
                                                        
                            // Validate decision of job creation and/or change customization by calling implementation. 

                            if (destinationEndPoint.FileSystemSynchronizationEventsSink != null)
                            {
                                // SafeCall returns false if the sink throws, the same as an
                                // explicit refusal. Either way the job is not saved and not
                                // counted.
                                if (!SafeCall(context, () => destinationEndPoint.FileSystemSynchronizationEventsSink.OnSavingJob(stateJob)))
                                    return;
                            }

                            StateProvider.SaveJob(stateJob);
                            saved = true;
                            count += 1;
                        });

                        // OnSavedJob is called only after the transaction committed with the job
                        // saved, and its failure is recorded on the context.
                        if (saved && destinationEndPoint.FileSystemSynchronizationEventsSink != null)
                        {
                            SafeCall(context, () => destinationEndPoint.FileSystemSynchronizationEventsSink.OnSavedJob(stateJob));
                        }
                    }
                }
                if (!createdAtLeastAJob)
                {
                    foreach (var group in groupsByPath.Values)
                    {
                        foreach (var change in group.Changes)
                        {
                            Log(TraceLevel.Warning, " Change " + change.Trace() + " from endpoint '" + identifier + "' have no target endpoint.");
                        }
                    }
                }
            }

            // NoJobCreatedRunCount counts consecutive passes that created no jobs. RunIdleTasks
            // compares it with each task's MinZeroJobCreatedRunCount.
            if (count > 0)
            {
                NoJobCreatedRunCount = 0;
                LastJobCreationDate = DateTime.Now;
            }
            else
            {
                NoJobCreatedRunCount++;
            }
            Log(count == 0 ? TraceLevel.Verbose : TraceLevel.Info, count.ToString() + " job(s) were created. " + _jobsRunning.ToString() + " job(s) are running.");

            // Idle tasks run on the job loop's thread, at the end of each job-building pass.
            RunIdleTasks();
        }

        /// <summary>
        /// Initialized to construction time, and updated only when a pass creates at least one job.
        /// </summary>
        public virtual DateTime LastJobCreationDate { get; protected set; }
        public virtual int NoJobCreatedRunCount { get; protected set; }

        /// <summary>
        /// Looks up an endpoint by identifier ignoring case, and returns null when none matches.
        /// </summary>
        public EndPointSynchronizer GetEndPoint(string identifier)
        {
            if (identifier == null)
                throw new ArgumentNullException(nameof(identifier));

            var ep = EndPoints.FirstOrDefault(e => e.Identifier.EqualsIgnoreCase(identifier));

            return ep;
        }

        /// <summary>
        /// Registers an endpoint and its file system with this synchronizer and with the state
        /// provider. Throws on null arguments, while started, after disposal, on a case-insensitive
        /// duplicate identifier, or when a factory method returns null.
        /// </summary>
        public virtual EndPointSynchronizer AddEndPoint(string identifier, ISyncFileSystem fileSystem, EndPointSynchronizerOptions options = null)
        {
            if (identifier == null)
                throw new ArgumentNullException(nameof(identifier));

            if (fileSystem == null)
                throw new ArgumentNullException(nameof(fileSystem));

            if (IsStarted)
                throw new SynchronizationException("SYN0008: Cannot add EndPoint when synchronizer is started.");

            CheckDisposed();

            if (_endPoints.Any(e => e.Identifier.EqualsIgnoreCase(identifier)))
                throw new ArgumentException(null, nameof(identifier));

            var endPoint = NewEndPointSynchronizer(identifier, fileSystem, options);
            if (endPoint == null)
                throw new InvalidOperationException();

            // Priorities follow insertion order: the first endpoint gets 0, the second 1, and so
            // on.
            endPoint.PriorityAsSource = _endPoints.Count;

            // The file system gets a back-reference to its endpoint before the sink and provider
            // registration, so both already see a fully linked endpoint.
            fileSystem.EndPointSynchronizer = endPoint;

            endPoint._eventSink = NewEventSink(endPoint);
            if (endPoint._eventSink == null)
                throw new InvalidOperationException();

            // The endpoint is registered with the provider before it becomes visible in EndPoints.
            // If the provider throws, the list is left unchanged.
            StateProvider.AddEndPoint(endPoint, options);

            _endPoints.Add(endPoint);

            // Logs, at verbose level, every capability value and whether the file system reports
            // it.
            foreach (var cap in (SyncFileSystemCapability[])Enum.GetValues(typeof(SyncFileSystemCapability)))
            {
                Log(TraceLevel.Verbose, "EndPoint '" + identifier + "' HasCapability(" + cap.ToString() + "): " + fileSystem.HasCapability(cap).ToString());
            }

            return endPoint;
        }

        /// <summary>
        /// Returns false when no endpoint matches the identifier ignoring case. Like AddEndPoint,
        /// it is refused while started.
        /// </summary>
        public virtual bool RemoveEndPoint(string identifier, EndPointSynchronizerOptions options = null)
        {
            if (identifier == null)
                throw new ArgumentNullException(nameof(identifier));

            if (IsStarted)
                throw new SynchronizationException("SYN0009: Cannot remove EndPoint when synchronizer is started.");

            CheckDisposed();

            var endPoint = _endPoints.FirstOrDefault(e => e.Identifier.EqualsIgnoreCase(identifier));
            if (endPoint == null)
                return false;

            // Detaching the sink first means events still arriving from this endpoint no longer
            // reach the synchronizer's sink.
            endPoint._eventSink = null;

            StateProvider.RemoveEndPoint(endPoint, options);

            return _endPoints.Remove(endPoint);
        }

        /// <summary>
        /// Decides whether a job change can proceed with respect to its parent folder. It returns
        /// true with a job when a job already creates the parent, true with null when there is no
        /// parent or a Created change was just queued or found, and false when no source exists or
        /// the change could not be added.
        /// </summary>
        protected internal virtual bool EnsureParentCreationJob(SyncJobChange jobChange, out SyncJob job)
        {
            if (jobChange == null)
                throw new ArgumentNullException(nameof(jobChange));

            // A change at the root has no parent, so there is nothing to create first.
            var parent = jobChange.Change.FilePathSegments.Parent;
            if (parent == null)
            {
                job = null;
                return true;
            }

            var sjob = jobChange.Job;
            // The job being run may itself contain the Created change for the parent, which then
            // runs as part of this job.
            if (sjobIsForParentCreation(sjob))
            {
                job = sjob;
                return true;
            }

            // Otherwise another job already queued for the destination may create the parent.
            var jobs = jobChange.DestinationSynchronizer.EnumerateJobs().ToArray();
            foreach (var job2 in jobs)
            {
                var fjob = new SyncJob(jobChange.DestinationSynchronizer, job2);
                if (sjobIsForParentCreation(fjob))
                {
                    job = fjob;
                    return true;
                }
            }

            // No create job for parent found.. let's create one.

            // Select source entry for creating folder for parent
            var source = GetSources(parent.ToString()).Where(s => s.Synchronizer != jobChange.DestinationSynchronizer).FirstOrDefault();
            // Sources exclude the destination itself, since the parent must come from an endpoint
            // that already has it.
            if (source == null)
            {
                // Errors accumulate until they exceed the limit. Example with a maximum of 5:
                // counts 0 to 5 each increment and return false; at 6 the change is deleted and
                // the count and error time are reset.
                if (sjob.State.ErrorCount > jobChange.DestinationSynchronizer.JobMaximumErrorCount)
                {
                    Log(TraceLevel.Warning, "Cannot find suitable source for path '" + parent?.ToString() + "' for change " + jobChange.Trace() + ". Job " + sjob.Trace() + " has too many errors:" + sjob.State.ErrorCount + " max:" + jobChange.DestinationSynchronizer.JobMaximumErrorCount + ". Deleting change.");
                    StateProvider.DeleteChanges(jobChange.Change.Id);
                    sjob.State.ErrorCount = 0;
                    sjob.State.LastErrorTime = DateTime.MinValue;
                }
                else 
                {
                    sjob.State.ErrorCount++;
                    sjob.State.LastErrorTime = DateTime.Now;
                    Log(TraceLevel.Warning, "Cannot find suitable source for path '" + parent?.ToString() + "' for change " + jobChange.Trace() + ". Cumulated error count:" + sjob.State.ErrorCount + ". Maximum error count:" + jobChange.DestinationSynchronizer.JobMaximumErrorCount);
                }
                // The updated error state is saved and reported, so listeners and later passes see
                // the new count.
                StateProvider.SaveJob(sjob.State);
                OnJobChanged(new SyncJobChangedEventArgs(SyncJobChangedEventType.StateChanged, sjob));
                job = null;
                return false;
            }

            // Check change already in DB
            StateSyncChange dfolder = StateProvider.EnumerateChanges().FirstOrDefault(c => c.EventEndPointIdentifier == jobChange.SourceSynchronizer.Identifier && c.EventType == SyncFileSystemEventType.Created && c.EntryId == source.Entry.Id && c.ParentEntryId == source.Entry.ParentId && c.FilePath.EqualsIgnoreCase(parent.FullPath));
            // Looks for an existing Created change from this job's source endpoint for the same
            // entry, parent id and path, so repeated calls do not queue duplicates.
            if (dfolder == null)
            {
                // The new Created change is recorded on the job's source synchronizer.
                // BuildNewJobs turns it into a job on a later pass.
                dfolder = jobChange.SourceSynchronizer.AddSyncChange(SyncFileSystemEventType.Created, source.Entry, null, null, parent.FullPath);
                if (dfolder == null)
                {
                    Log(TraceLevel.Warning, "Cannot create a change for path '" + parent?.ToString() + "' into source synchronizer '" + jobChange.SourceSynchronizer?.ToString() + "'.");
                    job = null;
                    return false;
                }                
                Log(TraceLevel.Info, "Change for parent '" + parent?.ToString() + "' creation for job change " + jobChange.Trace() + " was not found. Created change '" + dfolder.Id.ToString() + "'.");
            }
            // Wait for change to be processed (entry added to the destination endpoint)
            job = null;
            // True with no job means the caller should wait for the queued parent change to be
            // processed.
            return true;

            // Local helper matching jobs that hold a Created change whose path segments equal the
            // parent.
            bool sjobIsForParentCreation(SyncJob candidate)
            {
                return candidate.Changes.Any(c => c.Change.EventType == SyncFileSystemEventType.Created && c.Change.FilePathSegments == parent);
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Throws ObjectDisposedException once Dispose has completed. Start, Stop, AddEndPoint and
        /// RemoveEndPoint call it.
        /// </summary>
        protected void CheckDisposed()
        {
            if (_disposedValue)
                throw new ObjectDisposedException(GetType().Name);
        }

        /// <summary>
        /// Throws SYN0030 for any operation that would write state when the state was opened
        /// read-only.
        /// </summary>
        protected internal void CheckStateReadOnly()
        {
            if (IsStateReadOnly)
                throw new SynchronizationException("SYN0030: This operation cannot be completed as the state was opened as read-only.");                
        }

        /// <summary>
        /// Runs once. A read-only instance skips Stop, because Stop would throw SYN0030.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (!IsStateReadOnly)
                    {
                        // Waits up to CompletionOnDisposeWaitTimeout milliseconds for the loop to
                        // exit before its handles are disposed.
                        Stop(CompletionOnDisposeWaitTimeout);
                    }

                    ContentMover?.Dispose();
                    _stop?.Dispose();
                    _runJobs?.Dispose();
                    foreach (var ep in _endPoints)
                    {
                        ep.Dispose();
                    }
                    // Only a provider created by the constructor is disposed. A caller-supplied
                    // provider stays open.
                    if (_disposeStateProvider && StateProvider is IDisposable d)
                    {
                        d.Dispose();
                    }
                }

                // Set even on the finalizer path, where no managed resources are touched.
                _disposedValue = true;
            }
        }

        ~MultiPointSynchronizer()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// An ISyncStateProvider2 answers directly. Otherwise the provider counts as idle only when
        /// it has neither stored jobs nor pending changes.
        /// </summary>
        public virtual bool IsStateProviderIdle()
        {
            if (StateProvider is ISyncStateProvider2 provider2)
                return provider2.IsIdle();

            if (StateProvider.EnumerateJobs().Any())
                return false;

            if (StateProvider.EnumerateChanges().Any())
                return false;

            return true;
        }
        
        /// <summary>
        /// Runs each idle task whose conditions hold. The provider must be idle, enough consecutive
        /// job-building passes must have created no jobs, and, unless the task allows running jobs,
        /// JobsRunning must be zero.
        /// </summary>
        private void RunIdleTasks()
        {
            foreach (var kv in _idleTasks)
            {
                // Re-evaluated per task, because a task run earlier in this loop may have queued
                // changes or jobs.
                bool idle = IsStateProviderIdle();
                // Example: MinZeroJobCreatedRunCount = 3 needs three consecutive job-building
                // passes that created no jobs.
                if (idle && NoJobCreatedRunCount >= kv.Value.MinZeroJobCreatedRunCount && (kv.Value.AllowJobsRunning || JobsRunning == 0))
                {
                    IdleTaskOptions value;
                    // Removing before running means a task added again under the same key during
                    // its own run is kept for a later pass. A task's exception is logged and does
                    // not stop the others.
                    if (_idleTasks.TryRemove(kv.Key, out value))
                    {
                        try
                        {
                            value._action();
                        }
                        catch (Exception e)
                        {
                            Log(TraceLevel.Warning, "Error occurred executing idle task '" + kv.Key + "': " + e?.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues an action to run once the synchronizer is idle. A later call with the same key
        /// replaces a task not yet run.
        /// </summary>
        public virtual void RunWhenIdle(Action action, string key, IdleTaskOptions options = null)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            options = options ?? new IdleTaskOptions();

            // A null key gets a fresh 32-digit GUID string, so each such call queues a separate
            // task.
            key = key ?? Guid.NewGuid().ToString("N");

            // The action is stored on the options instance itself, and that instance is what the
            // dictionary holds.
            options._action = action;
            _idleTasks[key] = options;
        }

        /// <summary>
        /// Wraps an action in a named provider transaction. It commits on success, and on any
        /// exception it rolls back and rethrows. A commit that throws is also rolled back.
        /// </summary>
        internal virtual void RunInStateTransaction(SyncContext context, Action action, string name = null)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            if (action == null)
                throw new ArgumentNullException(nameof(action));

            // The default name is the context id in 32-digit form, so each context's transactions
            // share one name.
            name = name ?? context.Id.ToString("N");

            StateProvider.BeginTransaction(name);

            try
            {
                action();
                StateProvider.CommitTransaction(name);
            }
            catch
            {
                StateProvider.RollbackTransaction(name);                
                throw;
            }
        }

        /// <summary>
        /// Same transaction handling as the action overload, returning the function's value only
        /// after the commit succeeded.
        /// </summary>
        internal virtual T RunInStateTransaction<T>(SyncContext context, Func<T> func, string name = null)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            if (func == null)
                throw new ArgumentNullException(nameof(func));

            name = name ?? context.Id.ToString("N");

            StateProvider.BeginTransaction(name);

            try
            {
                T val = func();
                StateProvider.CommitTransaction(name);
                return val;
            }
            catch
            {
                StateProvider.RollbackTransaction(name);                
                throw;
            }
        }

        /// <summary>
        /// Returns ReadWrite sharing for every request. Subclasses can vary the share mode by
        /// endpoint, change, path, mode or access.
        /// </summary>
        protected internal virtual FileShare GetFileOpenShare(EndPointSynchronizer endPointSynchronizer, SyncJobChange change, string path, FileMode mode, FileAccess acces)
        {
            return FileShare.ReadWrite;
        }

        /// <summary>
        /// Converts to local time first, so offsets are normalized to this machine's time zone
        /// before truncation.
        /// </summary>
        public virtual DateTime NormalizeDateTime(DateTimeOffset dateTimeOffset)
        {
            return NormalizeDateTime(dateTimeOffset.LocalDateTime);
        }

        /// <summary>
        /// Drops everything below whole seconds and keeps Kind. Example: 12:30:45.678 becomes
        /// 12:30:45.000.
        /// </summary>
        public virtual DateTime NormalizeDateTime(DateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Kind);
        }

        /// <summary>
        /// The factory methods below are the extension points used by BuildNewJobs, AddEndPoint and
        /// the constructor. AddEndPoint and BuildNewJobs throw InvalidOperationException if an
        /// override returns null.
        /// </summary>
        public virtual SyncContext NewContext(object invoker = null, IDictionary<string, object> invokerProperties = null, IProgressSink progressSink = null) => new SyncContext(this, invoker, invokerProperties, progressSink);
        protected virtual EndPointSynchronizer NewEndPointSynchronizer(string identifier, ISyncFileSystem fileSystem, EndPointSynchronizerOptions options = null) => new EndPointSynchronizer(this, identifier, fileSystem, options);
        protected virtual ISyncEventsSink NewEventSink(EndPointSynchronizer synchronizer) => new SyncEventsSink(this, synchronizer);
        protected virtual ContentMover NewContentMover() => new ContentMover(this);



        /// <summary>
        /// Default per-endpoint sink. It stamps incoming changes with the endpoint identifier,
        /// validates them and stores them.
        /// </summary>
        protected class SyncEventsSink : ISyncEventsSink
        {
            public SyncEventsSink(MultiPointSynchronizer multiPointSynchronizer, EndPointSynchronizer synchronizer)
            {
                if (multiPointSynchronizer == null)
                    throw new ArgumentNullException(nameof(multiPointSynchronizer));
                if (synchronizer == null)
                    throw new ArgumentNullException(nameof(synchronizer));

                MultiPointSynchronizer = multiPointSynchronizer;
                Synchronizer = synchronizer;
            }

            public MultiPointSynchronizer MultiPointSynchronizer { get; }
            public EndPointSynchronizer Synchronizer { get; }


            /// <summary>
            /// A valid change has a non-blank path and endpoint identifier, an event time other
            /// than DateTime.MinValue, and a nonzero event type.
            /// </summary>
            public virtual bool IsValidChange(StateSyncChange change) => change != null && !string.IsNullOrWhiteSpace(change.FilePath) && !string.IsNullOrWhiteSpace(change.EventEndPointIdentifier) && change.EventTime != DateTime.MinValue && change.EventType != 0;

            public virtual void OnChange(StateSyncChange change)
            {
                if (change == null)
                    throw new ArgumentNullException(nameof(change));

                // The identifier is assigned before validation, so changes arriving without one
                // are attributed to this endpoint.
                change.EventEndPointIdentifier = Synchronizer.Identifier;

                if (!IsValidChange(change))
                    throw new ArgumentException(null, nameof(change));

                MultiPointSynchronizer.StateProvider.SaveChange(change);
                // Updating the time after the save restarts the quiet period that RunJobsLoop
                // waits out before building jobs.
                MultiPointSynchronizer._lastChangeTime = DateTime.Now;
            }
        }

        /// <summary>
        /// A valid entry has non-blank Id, ParentId and Name, and a name of at most 255 characters.
        /// </summary>
        public virtual bool IsValidEntry(StateSyncEntry entry) => entry != null && !string.IsNullOrWhiteSpace(entry.Id) && !string.IsNullOrWhiteSpace(entry.ParentId) && !string.IsNullOrWhiteSpace(entry.Name) && !(entry.Name.Length > 255);

        /// <summary>
        /// The platform's invalid file name characters, so escaping depends on the operating system
        /// the code runs on.
        /// </summary>
        private static readonly char[] _invalidChars = Path.GetInvalidFileNameChars();
        /// <summary>
        /// Matched against the lowercased whole name only. Names such as "con.txt" do not match.
        /// </summary>
        private static readonly string[] _reservedFileNames = new[] { "con", "prn", "aux", "nul", "com0", "com1", "com2", "com3", "com4", "com5", "com6", "com7", "com8", "com9", "lpt0", "lpt1", "lpt2", "lpt3", "lpt4", "lpt5", "lpt6", "lpt7", "lpt8", "lpt9" };

        /// <summary>
        /// Default provider, created when the constructor receives none. The properties dictionary
        /// carries the backup, logger, read-only and custom settings.
        /// </summary>
        public static ISyncStateProvider GetDefaultSyncStateProvider(string multiPointIdentifier, IDictionary<string, object> properties = null) => new SQLiteStateProvider(multiPointIdentifier, properties);

        /// <summary>
        /// Wraps the whole name in the start and end markers that UnescapeFileNameToName looks for.
        /// </summary>
        public static string EscapeReservedName(string reservedName)
        {
            if (reservedName == null)
                throw new ArgumentNullException(nameof(reservedName));

            return "\uff5f" + reservedName + "\uff60";
        }

        /// <summary>
        /// Encodes the character as the start marker, 'u', four uppercase hex digits of its code
        /// and the end marker. Example: ':' becomes start + "u003A" + end.
        /// </summary>
        public static string EscapeInvalidChar(char invalidChar)
        {
            return "\uff5f" + "u" + ((short)invalidChar).ToString("X4") + "\uff60";
        }

        /// <summary>
        /// Returns a storable file name. Reserved or all-dot names are wrapped whole, and invalid
        /// characters are replaced one by one. The result is cut to maxLength - 1 characters when
        /// it reaches maxLength.
        /// </summary>
        public static string EscapeNameToFileName(string text, int maxLength = 255, bool useHandler = true)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));

            // Passing useHandler = false forces the built-in escaping even when a static handler
            // is set.
            var fileNameEscapeHandler = useHandler ? FileNameEscapeHandler : null;

            if (Array.IndexOf(_reservedFileNames, text.ToLowerInvariant()) >= 0 || IsAllDots(text))
            {
                if (fileNameEscapeHandler != null)
                {
                    var custom = fileNameEscapeHandler.EscapeReservedName(text);
                    // A custom escape is accepted only if it is non-blank, differs from the input
                    // ignoring case, and is neither all dots nor reserved. Anything else throws
                    // SYN0027 rather than falling back to the built-in form.
                    if (!string.IsNullOrWhiteSpace(custom) && !text.EqualsIgnoreCase(custom) && !IsAllDots(custom) && Array.IndexOf(_reservedFileNames, custom.ToLowerInvariant()) < 0)
                        return custom;
                    
                    throw new SynchronizationException("SYN0027: type " + fileNameEscapeHandler.GetType()?.ToString() + " doesn't implement " +nameof(IFileNameEscapeHandler.EscapeReservedName) + " correctly.");
                }

                return EscapeReservedName(text);
            }

            // Capacity only pre-sizes the buffer; escapes can make the text longer than this.
            var sb = new StringBuilder(Math.Min(text.Length, maxLength - 1));

            foreach (var c in text)
            {
                if (Array.IndexOf(_invalidChars, c) >= 0)
                {
                    if (fileNameEscapeHandler != null)
                    {
                        var custom = fileNameEscapeHandler.EscapeInvalidChar(c);
                        // A handler replacement that is blank or contains an invalid character
                        // throws SYN0028.
                        if (string.IsNullOrWhiteSpace(custom) || custom.Any(c2 => Array.IndexOf(_invalidChars, c2) >= 0))
                            throw new SynchronizationException("SYN0028: type " + fileNameEscapeHandler.GetType()?.ToString() + " doesn't implement " + nameof(IFileNameEscapeHandler.EscapeInvalidChar) + " correctly.");
                        sb.Append(custom);
                    }
                    else
                    {
                        sb.Append(EscapeInvalidChar(c));
                    }
                }
                else
                {
                    sb.Append(c);
                }
            }
            
            string fileName = sb.ToString();
            // Example with maxLength 255: a 300-character result becomes its first 254 characters,
            // which may split an escape sequence.
            if (fileName.Length >= maxLength)
            {
                fileName = fileName.Substring(0, maxLength - 1);
            }
            // When nothing was escaped or cut, the caller's own string instance is returned.
            if (fileName.EqualsIgnoreCase(text))
                return text;

            return fileName;
        }

        /// <summary>
        /// Reverses the built-in escaping, or delegates entirely to the static handler when one is
        /// set and useHandler is true. Null or whitespace input is returned unchanged.
        /// </summary>
        public static string UnescapeFileNameToName(string fileName, bool useHandler = true)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                return fileName;

            var fileNameEscapeHandler = useHandler ? FileNameEscapeHandler : null;

            if (fileNameEscapeHandler != null)
                return fileNameEscapeHandler.UnescapeFileName(fileName);

            // Scans characters one by one, copying everything outside marker pairs unchanged.
            const char start = '\uff5f';
            var sb = new StringBuilder(fileName.Length);
            for (int i = 0; i < fileName.Length; i++)
            {
                var c = fileName[i];
                if (c != start)
                {
                    sb.Append(c);
                    continue;
                }

                // The search for the end marker starts four positions after the start marker. The
                // start index is clamped to the length because IndexOf accepts a start equal to
                // the length but throws beyond it. A start marker with no later end marker is
                // copied literally.
                var end = fileName.IndexOf('\uff60', Math.Min(fileName.Length, i + 4));
                if (end < 0)
                {
                    sb.Append(c);
                    continue;
                }

                // A 'u' after the start marker means an escaped character. Example: start +
                // "u003A" + end parses the hex 003A as 58 and appends ':'. Unparseable hex is
                // copied back with its markers.
                if (fileName[i + 1] == 'u')
                {
                    var hexValue = fileName.Substring(i + 2, end - i - 2);
                    short num;
                    if (short.TryParse(hexValue, System.Globalization.NumberStyles.HexNumber, null, out num))
                    {
                        sb.Append((char)num);
                    }
                    else
                    {
                        sb.Append(c);
                        sb.Append('u');
                        sb.Append(hexValue);
                        sb.Append('\uff60');
                    }
                    // Moves i onto the end marker; the for loop's increment then steps past it.
                    i += end - i;
                }
                else
                {
                    // Any other content between the markers is a wrapped reserved name and is
                    // copied without its markers. Example: start + "con" + end yields "con".
                    for (int j = (i + 1); j < end; j++)
                    {
                        sb.Append(fileName[j]);
                        i++;
                    }
                    i++;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// True when the name has no character other than '.'; an empty string also returns true.
        /// </summary>
        private static bool IsAllDots(string fileName) => !fileName.Any(c => c != '.');

        /// <summary>
        /// Static and mutable, so a change affects every synchronizer's Start and SynchronizeStates
        /// checks.
        /// </summary>
        internal static int MinimumEndPointCount = 2;


        /// <summary>
        /// Wraps the configured logger for the state provider, filtering by level and prefixing
        /// each message with the thread name.
        /// </summary>
        private class StateLogger : ILogger
        {
            public TraceLevel _level;
            public ILogger _logger;
            public void Log(TraceLevel level, object value, [CallerMemberName] string methodName = null)
            {
                // TraceLevel grows from Off to Verbose, so larger values are more detailed.
                // Example: with _level Warning, an Info message has the larger value and is
                // dropped.
                if (level > _level)
                    return;

                // Falls back to the managed thread id when Nullify returns null for the thread
                // name.
                string threadName = (System.Threading.Thread.CurrentThread.Name.Nullify() ?? System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());
                _logger.Log(level, "StateProvider(" + threadName + "):" + value, methodName);
            }
        }

        /// <summary>
        /// Runs the action and records any exception on the context under the caller's member name
        /// instead of throwing.
        /// </summary>
        internal static void SafeCall(SyncContext context, Action action, [CallerMemberName] string methodName = null)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                context.AddError(e, methodName);
            }
        }

        /// <summary>
        /// Receives a task that has already been created. An exception thrown while the caller
        /// built that task is not caught here; only the awaited failure is recorded.
        /// </summary>
        internal static async Task SafeCallAsync(SyncContext context, Task action, [CallerMemberName] string methodName = null)
        {
            try
            {
                await action.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                context.AddError(e, methodName);
            }
        }


        /// <summary>
        /// On failure the error is recorded and default(T) is returned. For the bool used by
        /// OnSavingJob this is false, so the job is not saved.
        /// </summary>
        internal static T SafeCall<T>(SyncContext context, Func<T> func, [CallerMemberName] string methodName = null)
        {
            try
            {
                return func.Invoke();
            }
            catch (Exception e)
            {
                context.AddError(e, methodName);
                return default;
            }
        }

        /// <summary>
        /// Awaits an already-created task, recording its failure on the context and returning
        /// default(T).
        /// </summary>
        internal static async Task<T> SafeCallAsync<T>(SyncContext context, Task<T> func, [CallerMemberName] string methodName = null)
        {
            try
            {
                return await func.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                context.AddError(e, methodName);
                return default;
            }
        }
    }
}
