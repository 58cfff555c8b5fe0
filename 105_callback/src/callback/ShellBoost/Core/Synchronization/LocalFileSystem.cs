/*
 * Exposes one local directory tree as a synchronization end point: it lists entries, applies
 * creates, renames, moves, deletes, attribute and content changes, and turns file system watcher
 * notifications into sync events. Watcher callbacks are queued onto a private single-thread
 * scheduler, then checked against self-event filters and, optionally, against stored attributes,
 * and only then mapped to SyncFileSystemEvent values raised through Event. Every write helper
 * whose name ends in NoEvents registers a filter in a shared concurrent list before touching the
 * disk, so the watcher does not report this instance's own changes back as remote changes. Entries
 * are identified by strings built from a volume GUID and a file id, and ParseId reverses them.
 * Logging, the temporary folder and job repair only start working once the EndPointSynchronizer
 * property has been assigned.
 */
using System;
using System.Runtime.CompilerServices;
using System.IO;
using Microsoft.Win32.SafeHandles;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Threading;
using System.Reflection;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Implements the read, write, event and direct content interfaces on a single root directory
    /// that is fixed at construction. The class is disposable because it owns the watcher and the
    /// event scheduler.
    /// </summary>
    public class LocalFileSystem : ISyncFileSystemRead, ISyncFileSystem, ISyncFileSystemWrite, ISyncFileSystemEvents, IDirectContentAccess, IDisposable
    {
        /// <summary>
        /// Small adapter handed to the watcher so that the watcher's own messages go through
        /// LocalFileSystem.Log. They therefore get the same "LFS(identifier):" prefix and are
        /// silently dropped while no synchronizer is assigned.
        /// </summary>
        private class Logger : ILogger
        {
            private readonly LocalFileSystem _fs;
            public Logger(LocalFileSystem fs)
            {
                _fs = fs;
            }
            public void Log(TraceLevel level, object value, [CallerMemberName] string methodName = null)
            {
                _fs.Log(level, value, methodName);
            }
        }

        /// <summary>
        /// Filters for changes this instance makes itself. The NoEvents helpers and delayed removal
        /// tasks write to it from any thread, while IsFiltered reads it on the event scheduler
        /// thread, which is why a concurrent list is used.
        /// </summary>
        readonly ConcurrentList<LocalFileSystemEventFilter> _selfEventsFilters = new ConcurrentList<LocalFileSystemEventFilter>();

        /// <summary>
        /// Null until the EndPointSynchronizer setter runs. Log, IsFilteredByAttributes,
        /// OnWatcherError and OnJobChanged each test for null before using it.
        /// </summary>
        EndPointSynchronizer _endPointSynchronizer;

        /// <summary>
        /// Every watcher event is handled on this scheduler, so event handling runs one event at a
        /// time on its own thread rather than on the watcher's callback thread.
        /// </summary>
        readonly SingleThreadTaskScheduler _eventScheduler;

        /// <summary>
        /// Static, so it is shared by every instance in the process. The first assignment of any
        /// EndPointSynchronizer swaps it to 1, and the environment diagnostics are logged only that
        /// one time.
        /// </summary>
        static int _logged = 0;

        /// <summary>
        /// The order of steps matters here: DirectoryPath must be set before NewWatcher runs,
        /// because the default watcher is built on that path. NewWatcher is virtual and is called
        /// from the constructor, so an override runs before any derived constructor body has
        /// executed.
        /// </summary>
        public LocalFileSystem(string directoryPath, LocalFileSystemOptions options = null)
        {
            if (directoryPath == null) throw new ArgumentNullException(nameof(directoryPath));
            // A relative path such as "Sync\Docs" is rejected with ArgumentException. Only rooted
            // paths such as "C:\Sync" get past this check.
            if (!Path.IsPathRooted(directoryPath)) throw new ArgumentException(null, nameof(directoryPath));

            var directoryEntry = FileSystemEntry.FromPath(directoryPath, true);

            // DirectoryPath holds the final path of the resolved directory rather than the
            // caller's string. Every later prefix and child check compares against this form.
            DirectoryPath = GetFullPath(directoryEntry, true);
            Options = options ?? new LocalFileSystemOptions();
            Watcher = NewWatcher();
            if (Watcher == null) throw new InvalidOperationException();

            _eventScheduler = new SingleThreadTaskScheduler("_event_scheduler" + Environment.TickCount);

            Watcher.Logger = new Logger(this);
            // Enforces a floor on the buffer size: an option value of 8192 becomes 65536, while a
            // value of 131072 is kept as it is.
            Watcher.BufferSize = Math.Max(Options.EventsWatcherBufferSize, 65536);
            // These handlers only forward the call; OnPreviewWatcherEvent is what moves the real
            // work onto the event scheduler.
            Watcher.Event += (s, e) => OnPreviewWatcherEvent(e);
            Watcher.BufferTooSmall += (s, e) => OnWatcherBufferTooSmall(e);
            Watcher.Error += (s, e) => OnWatcherError(e);
            // The root's volume GUID and file id together make up RootId. Both stay fixed for the
            // lifetime of the instance.
            if (directoryEntry.Volume == null) throw new ArgumentException("Directory path's volume cannot be determined.", "directoryPath");
            VolumeGuid = directoryEntry.Volume.Guid;
            DirectoryId = directoryEntry.Id;

            // The value is copied once, so every self-event filter created later uses the duration
            // that was in Options at construction time.
            SelfEventsFilterMaximumDuration = Options.SelfEventsFilterMaximumDuration;
        }

        public string DirectoryPath { get; }
        /// <summary>
        /// Set only by the EndPointSynchronizer setter. Before that it is null, and the
        /// Path.Combine call made for a temporary GetOrCreateEntry would throw on it.
        /// </summary>
        public string TempDirectoryPath { get; private set; }
        public LocalFileSystemOptions Options { get; }
        public string VolumeGuid { get; }
        public Guid DirectoryId { get; }
        public TimeSpan SelfEventsFilterMaximumDuration { get; }

        /// <summary>
        /// Created by the virtual NewWatcher. The constructor throws InvalidOperationException if
        /// NewWatcher returns null, so the property is never null after construction.
        /// </summary>
        protected LocalFileSystemWatcher Watcher { get; }


        /// <summary>
        /// Assigning a synchronizer does four things: it fixes TempDirectoryPath, logs the
        /// environment once per process, logs this instance's options, and subscribes to job
        /// changes on the synchronizer's MultiPointSynchronizer. A null value throws.
        /// </summary>
        public virtual EndPointSynchronizer EndPointSynchronizer
        {
            get
            {
                return _endPointSynchronizer;
            }
            set
            {
                if (value == null) throw new ArgumentNullException("value");

                _endPointSynchronizer = value;

                if (!string.IsNullOrWhiteSpace(Options.TempDirectoryPath))
                {
                    TempDirectoryPath = Options.TempDirectoryPath;
                }
                else
                {
                    // When no temporary path is configured, the folder sits under local
                    // application data, keyed by the runtime type name and the end point
                    // identifier. For example, a LocalFileSystem with identifier "ep1" gets
                    // "<local app data>\LocalFileSystem\$Temp\ep1", and a subclass gets its own
                    // type name in that position.
                    TempDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        GetType().Name,
                        "$Temp",
                        value.Identifier);
                }

                // Interlocked.Exchange returns the previous value, so only the first caller across
                // all instances sees 0 and writes these lines.
                if (Interlocked.Exchange(ref _logged, 1) == 0)
                {
                    Log(TraceLevel.Info, "Windows Version: " + Environment.OSVersion.VersionString, nameof(EndPointSynchronizer));
                    Log(TraceLevel.Info, "Windows Kernel Version: " + WindowsUtilities.KernelVersion, nameof(EndPointSynchronizer));
                    Log(TraceLevel.Info, "Windows Filter Driver Version: " + OnDemandLocalFileSystem.FilterDriverVersion, nameof(EndPointSynchronizer));
                    Log(TraceLevel.Info, "OBSARIO Shell Version: " + typeof(LocalFileSystem).Assembly.GetInformationalVersion(), nameof(EndPointSynchronizer));
                    Log(TraceLevel.Info, "DotNet Version " + typeof(int).Assembly.GetInformationalVersion(), nameof(EndPointSynchronizer));
                    Log(TraceLevel.Info, "Windows Search Service Running " + DiagnosticsInformation.IsWindowsSearchServiceRunning(), nameof(EndPointSynchronizer));
                    Log(TraceLevel.Info, "UAC Enabled " + DiagnosticsInformation.IsUACEnabled(), nameof(EndPointSynchronizer));
                    Log(TraceLevel.Info, "Token Elevation Type " + DiagnosticsInformation.GetTokenElevationType(), nameof(EndPointSynchronizer));
                }

                // Unlike the block above, these per-instance values are logged on every
                // assignment.
                Log(TraceLevel.Info, "RootId: '" + ((ISyncFileSystem)this).RootId + "'.", nameof(EndPointSynchronizer));
                Log(TraceLevel.Info, "Options.EventsWatcherBufferSize: " + Options.EventsWatcherBufferSize, nameof(EndPointSynchronizer));
                Log(TraceLevel.Info, "Options.FilterBySyncEntryAttributes: " + Options.FilterBySyncEntryAttributes, nameof(EndPointSynchronizer));
                Log(TraceLevel.Info, "Options.NotifyShell: " + Options.NotifyShell, nameof(EndPointSynchronizer));
                Log(TraceLevel.Info, "Options.SelfEventsFilterMaximumDuration: " + Options.SelfEventsFilterMaximumDuration, nameof(EndPointSynchronizer));
                Log(TraceLevel.Info, "Options.TempDirectoryPath: " + Options.TempDirectoryPath, nameof(EndPointSynchronizer));

                // This subscription lets OnJobChanged recreate parent directories that a failed
                // job left missing.
                _endPointSynchronizer.MultiPointSynchronizer.JobChanged += OnJobChanged;
            }
        }

        /// <summary>
        /// Intended for internal callers that cannot work without a synchronizer: it throws SYN0015
        /// instead of returning null.
        /// </summary>
        internal EndPointSynchronizer EpSync => EndPointSynchronizer ?? throw new SynchronizationException("SYN0015: There is no associated EndPointSynchronizer. This method cannot be called at this time.");

        public override string ToString()
        {
            return DirectoryPath;
        }

        /// <summary>
        /// Watcher events reach OnPreviewWatcherEvent only between StartEventMonitoring and
        /// StopEventMonitoring.
        /// </summary>
        public virtual void StartEventMonitoring()
        {
            Watcher.Start();
        }

        public virtual void StopEventMonitoring()
        {
            Watcher.Stop();
        }

        /// <summary>
        /// Reports support only for entry preference, read stream and write stream. Every other
        /// capability value falls through to false.
        /// </summary>
        public virtual bool HasCapability(SyncFileSystemCapability capability)
        {
            switch (capability)
            {
                case SyncFileSystemCapability.EntryPreference:
                case SyncFileSystemCapability.ReadStream:
                case SyncFileSystemCapability.WriteStream:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The root lives on VolumeGuid, so GetId returns the local form here, which is DirectoryId
        /// written as 32 hex digits.
        /// </summary>
        string ISyncFileSystem.RootId => GetId(VolumeGuid, DirectoryId);

        /// <summary>
        /// Subscribed handler that only forwards the call, so subclasses can override the protected
        /// overload without touching the subscription.
        /// </summary>
        private void OnJobChanged(object sender, SyncJobChangedEventArgs e)
        {
            OnJobChanged(e);
        }

        /// <summary>
        /// Only Deleted jobs are handled. If the job ended with more errors than
        /// JobMaximumErrorCount, the successful create, change and content-change entries are
        /// walked, and each parent directory that the state store knows about but the disk lacks is
        /// recreated.
        /// </summary>
        protected virtual void OnJobChanged(SyncJobChangedEventArgs e)
        {
            switch (e.Type)
            {
                case SyncJobChangedEventType.Deleted:
                    {
                        var epSynchronizer = EndPointSynchronizer;
                        if (epSynchronizer != null)
                        {
                            // Where never returns null, so the `is` pattern only serves to bind
                            // jobChanges. The decision rests on the error count alone.
                            if (e.Job.State.ErrorCount > epSynchronizer.JobMaximumErrorCount
                                // Create any parent entry that should have been there but not applied due job errors.
                                && e.Job.Changes.Where(
                                    c => c.State.Status == SyncJobChangeStatus.Success
                                        && (c.Change.EventType == SyncFileSystemEventType.Created || c.Change.EventType == SyncFileSystemEventType.Changed || c.Change.EventType == SyncFileSystemEventType.ContentChanged)
                                ) is IEnumerable<SyncJobChange> jobChanges)
                            {
                                foreach (var c in jobChanges)
                                {
                                    var parentPath = Path.GetDirectoryName(c.Change.FilePath);
                                    // A change at the root, such as "a.txt", has an empty
                                    // directory name and no parent to recreate. For "docs\a.txt"
                                    // the parent path is "docs".
                                    if (parentPath.Length == 0) continue;

                                    // The parent is looked up in the state store by its relative
                                    // path. A parent the store does not know is skipped.
                                    var parentEntry = epSynchronizer.StateProvider.GetEntryByFilePath(e.Job.EndPointSynchronizer, parentPath);
                                    if (parentEntry == null)
                                    {
                                        continue;
                                    }

                                    // The parent is known to the state store, but its stored id no
                                    // longer resolves on disk, so it is treated as missing.
                                    var fsEntry = EntryFromId(parentEntry.Id);
                                    if (fsEntry == null)
                                    {
                                        Log(TraceLevel.Info, "Creating missing parent entry for deleted job change " + c.Trace() + ".", nameof(OnJobChanged));

                                        // A new context is built only because CreateEntry requires
                                        // a non-null context.
                                        var context = epSynchronizer.MultiPointSynchronizer.NewContext(null, null, null);
                                        // The relative parent path is made absolute under
                                        // DirectoryPath. CreateEntry then makes a directory or an
                                        // empty file depending on parentEntry.IsDirectory.
                                        CreateEntry(context, Path.Combine(DirectoryPath, parentPath), parentEntry);
                                    }
                                }
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Does nothing until both the end point synchronizer and its MultiPointSynchronizer exist.
        /// Each message is prefixed with "LFS(" plus the end point identifier, so lines from
        /// several roots can be told apart.
        /// </summary>
        protected virtual void Log(TraceLevel level, object value, [CallerMemberName] string methodName = null)
        {
            EndPointSynchronizer?.MultiPointSynchronizer?.Log(level, "LFS(" + EndPointSynchronizer?.Identifier + "):" + value, methodName);
        }

        /// <summary>
        /// Raised from the event scheduler thread, not from the thread that changed the file.
        /// </summary>
        public event EventHandler<SyncFileSystemEventArgs> Event;
        /// <summary>
        /// Raised once for each child during EnumerateEntries. Handlers accept or reject the child
        /// by setting IsIncluded on the event arguments.
        /// </summary>
        public event EventHandler<LocalFileSystemEntryIncludeEventArgs> Including;

        protected virtual void OnEvent(object sender, SyncFileSystemEventArgs e)
        {
            Event?.Invoke(sender, e);
        }

        protected virtual void OnIncluding(object sender, LocalFileSystemEntryIncludeEventArgs e)
        {
            Including?.Invoke(sender, e);
        }

        /// <summary>
        /// Maps each watcher action to one sync event type: Deleted, Created and Changed keep their
        /// names, and Renamed becomes Moved. Any other action is dropped, as is any event for which
        /// ToEntry returns null.
        /// </summary>
        protected virtual void SendEvent(LocalFileSystemWatcherEventArgs e)
        {
            StateSyncEntry entry;
            switch (e.Action)
            {
                case WatcherChangeTypes.Deleted:
                    entry = ToEntry(e);
                    if (entry == null) break;
                    OnEvent(this, new SyncFileSystemEventArgs(SyncFileSystemEventType.Deleted, e.EventTime, entry, null));
                    break;
                case WatcherChangeTypes.Created:
                    entry = ToEntry(e);
                    if (entry == null) break;
                    OnEvent(this, new SyncFileSystemEventArgs(SyncFileSystemEventType.Created, e.EventTime, entry, null));
                    break;
                case WatcherChangeTypes.Changed:
                    entry = ToEntry(e);
                    if (entry == null) break;
                    OnEvent(this, new SyncFileSystemEventArgs(SyncFileSystemEventType.Changed, e.EventTime, entry, null));
                    break;
                // A rename is reported as a move. The old state keeps the same Id as the new entry
                // and carries the old parent id and the old file name. OldParentId.Value throws
                // InvalidOperationException if the watcher left it null.
                case WatcherChangeTypes.Renamed:
                    {
                        entry = ToEntry(e);
                        if (entry == null) break;
                        var oldState = new StateSyncEntry();
                        oldState.Id = entry.Id;
                        // The old parent id is built from the event's own VolumeGuid, whereas
                        // ToEntry always uses this instance's VolumeGuid.
                        oldState.ParentId = GetId(e.VolumeGuid, e.OldParentId.Value);
                        oldState.FileName = Path.GetFileName(e.OldPath);
                        OnEvent(this, new SyncFileSystemEventArgs(SyncFileSystemEventType.Moved, e.EventTime, entry, oldState));
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs on the watcher's thread and returns at once. The actual filtering and raising
        /// happen later, in OnWatcherEvent, on the single-thread scheduler.
        /// </summary>
        protected virtual void OnPreviewWatcherEvent(LocalFileSystemWatcherEventArgs e)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));

            var eventScheduler = _eventScheduler;
            if (eventScheduler == null) return;

            Task.Factory.StartNew(() =>
            {
                try
                {
                    OnWatcherEvent(e);
                }
                catch
                {
                    // The failing event is logged with its text and the exception is rethrown, so
                    // the queued task faults with its original stack.
                    Log(TraceLevel.Warning, "An error occurred during watcher event treatment: " + e, nameof(OnPreviewWatcherEvent));

                    // Preserve call stack when rethrowing.
                    throw;
                }
            }, CancellationToken.None, TaskCreationOptions.None, eventScheduler);
        }

        /// <summary>
        /// Self-event filters are checked first; the attribute filter runs only when
        /// FilterBySyncEntryAttributes is enabled. Returns true only when the event was passed on
        /// to SendEvent.
        /// </summary>
        protected virtual bool OnWatcherEvent(LocalFileSystemWatcherEventArgs e)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));

            if (IsFiltered(e))
            {
                Log(TraceLevel.Verbose, "Event " + e + " was filtered.", nameof(OnWatcherEvent));
                return false;
            }
            else if (Options.FilterBySyncEntryAttributes && IsFilteredByAttributes(e))
            {
                Log(TraceLevel.Verbose, "Event " + e + " was filtered by SyncEntryAttributes (" + e.Attributes.ToFullString() + ").", nameof(OnWatcherEvent));
                return false;
            }
            else
            {
                SendEvent(e);
                return true;
            }
        }

        /// <summary>
        /// A buffer overflow is only logged here. Unlike a watcher error, it does not schedule a
        /// rescan.
        /// </summary>
        protected virtual void OnWatcherBufferTooSmall(EventArgs e)
        {
            Log(TraceLevel.Warning, "File System Watcher's buffer size (" + Watcher.BufferSize + " bytes) is too small. Events have been lost.", nameof(OnWatcherBufferTooSmall));
        }

        /// <summary>
        /// Treats a watcher error as lost events. When a synchronizer is attached, it queues a full
        /// state update of the whole tree.
        /// </summary>
        protected virtual void OnWatcherError(ErrorEventArgs e)
        {
            var ep = EndPointSynchronizer;
            Log(TraceLevel.Warning, "File System Watcher's has reported an error: " + e.GetException().Message + ". Events may have been lost." + (ep != null ? " Spawning a new state update." : null), nameof(OnWatcherError));
            if (ep != null)
            {
                // Do not UpdateState using watcher events as they have errors.
                ep.MultiPointSynchronizer.RunWhenIdle(() =>
                {
                    // An empty event array combined with AllChildren makes the state get rebuilt
                    // by enumerating the whole root, rather than by replaying watcher events. The
                    // work is queued through RunWhenIdle under the name "UpdateState►" plus the
                    // identifier.
                    ep.UpdateState(ep.FileSystem.RootId, new SyncFileSystemEvent[0], new SyncEnumerateEntriesOptions()
                    {
                        Level = EnumerationLevel.AllChildren
                    });
                }, "UpdateState►" + ep.Identifier);
            }
        }

        /// <summary>
        /// Convenience overload that builds a filter with one definition and registers it. The
        /// filter is returned so the caller can later hand it to RemoveSelfEventFilter.
        /// </summary>
        protected virtual LocalFileSystemEventFilter AddSelfEventFilter(WatcherChangeTypes action, string path)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));

            var filter = new LocalFileSystemEventFilter(SelfEventsFilterMaximumDuration);
            var def = new LocalFileSystemEventFilterDef(action, path);
            filter.Defs.Add(def);
            AddSelfEventFilter(filter);

            return filter;
        }

        protected virtual void AddSelfEventFilter(LocalFileSystemEventFilter filter)
        {
            if (filter == null) throw new ArgumentNullException(nameof(filter));

            _selfEventsFilters.Add(filter);
        }

        /// <summary>
        /// An expired filter is removed at once. A live filter is kept for filter.LeftDuration more
        /// and then removed, so watcher events that are polled after the operation has finished can
        /// still match it.
        /// </summary>
        protected virtual void RemoveSelfEventFilter(LocalFileSystemEventFilter filter)
        {
            if (filter == null) throw new ArgumentNullException(nameof(filter));

            if (filter.IsExpired)
            {
                _selfEventsFilters.Remove(filter);
            }
            else
            {
                // If the expiration goes beyond the current time, then we need to leave the filter alive
                // for a while so the watcher has a chance to poll events and match the filter; later the filter is removed.
                Task.Delay(filter.LeftDuration)
                    .ContinueWith(t => _selfEventsFilters.Remove(filter));
            }
        }

        /// <summary>
        /// The filter is registered before the action runs, and removal is started in finally, so
        /// it happens even when the action throws. Through RemoveSelfEventFilter, the filter can
        /// outlive the action.
        /// </summary>
        protected virtual void WithSelfEventFilter(LocalFileSystemEventFilter filter, Action action)
        {
            if (filter == null) throw new ArgumentNullException(nameof(filter));
            if (action == null) throw new ArgumentNullException(nameof(action));

            AddSelfEventFilter(filter);
            try
            {
                action();
            }
            finally
            {
                RemoveSelfEventFilter(filter);
            }
        }

        /// <summary>
        /// Same bracketing as the Action overload, but it returns the function's result.
        /// </summary>
        protected virtual T WithSelfEventFilter<T>(LocalFileSystemEventFilter filter, Func<T> func)
        {
            if (filter == null) throw new ArgumentNullException(nameof(filter));
            if (func == null) throw new ArgumentNullException(nameof(func));

            AddSelfEventFilter(filter);
            try
            {
                return func();
            }
            finally
            {
                RemoveSelfEventFilter(filter);
            }
        }

        /// <summary>
        /// Iterates a ToArray snapshot, so concurrent adds and removes cannot break the loop.
        /// Expired filters and filters that have reached their maximum are pruned along the way.
        /// The first filter that matches suppresses the event.
        /// </summary>
        protected virtual bool IsFiltered(LocalFileSystemWatcherEventArgs e)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));

            foreach (var filter in _selfEventsFilters.ToArray())
            {
                if (filter.IsExpired || filter.HasReachedMaximum)
                {
                    // Just to keep the list tidy, however this could fail if it was removed by other thread.
                    _selfEventsFilters.Remove(filter);
                    continue;
                }

                if (filter.Matches(e))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true for a Changed event in which size, both times, file name, and the Directory
        /// and Hidden bits all equal the stored entry, meaning only other attribute bits changed.
        /// For example, a toggled archive bit on an otherwise unchanged file is filtered out. Every
        /// other action returns false.
        /// </summary>
        protected virtual bool IsFilteredByAttributes(LocalFileSystemWatcherEventArgs e)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));

            if (e.Action != WatcherChangeTypes.Changed) return false;

            var epSync = EndPointSynchronizer;
            if (epSync == null) return false;

            // Despite its name, fullPath holds the path relative to the root, which is what
            // GetEntryByFilePath is given.
            var fullPath = GetRelativePathFromFullPath(e.Path);
            var entry = epSync.StateProvider.GetEntryByFilePath(epSync, fullPath);
            if (entry == null) return false;

            var attributes = GetFileAttributes(entry);
            // A value of 0 is what GetFileAttributes returns when nothing is stored under "a".
            // With no stored attributes there is nothing to compare, so the event is kept.
            if (attributes == 0) return false;

            if (e.Size != entry.Size) return false;
            // Both times go through NormalizeDateTime before being compared, so a difference
            // removed by normalization does not count as a change.
            if (epSync.MultiPointSynchronizer.NormalizeDateTime(entry.LastWriteTime) != epSync.MultiPointSynchronizer.NormalizeDateTime(e.LastModificationTime)) return false;
            if (epSync.MultiPointSynchronizer.NormalizeDateTime(entry.CreationTime) != epSync.MultiPointSynchronizer.NormalizeDateTime(e.CreationTime)) return false;
            if (!entry.Name.EqualsIgnoreCase(Path.GetFileName(e.Path))) return false;
            if (ToAttributes(attributes) != ToAttributes(e.Attributes)) return false;

            return true;
        }

        /// <summary>
        /// The full FileAttributes are kept in extended data under "a", because the entry's
        /// Attributes property holds only the Directory and Hidden bits. Returns 0 when the value
        /// is absent.
        /// </summary>
        public static FileAttributes GetFileAttributes(StateSyncEntry entry)
        {
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            return entry.GetExtendedDataValue<FileAttributes>("a", (FileAttributes)0);
        }

        /// <summary>
        /// Stores the attributes as an int under the same "a" key that GetFileAttributes reads
        /// back.
        /// </summary>
        public static void SetFileAttributes(StateSyncEntry entry, FileAttributes attributes)
        {
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            entry.SetExtendedDataValue("a", (int)attributes);
        }

        /// <summary>
        /// Strips the root prefix, compared case-insensitively. For example, with DirectoryPath
        /// "C:\Sync", "C:\Sync\docs\a.txt" becomes "docs\a.txt". Null input gives null.
        /// </summary>
        public string GetRelativePathFromFullPath(string fullPath)
        {
            if (fullPath == null) return null;

            fullPath = fullPath.NormalizePath();

            // A path not under the root comes back as the normalized full path, not as null.
            if (!fullPath.StartsWith(DirectoryPath, StringComparison.OrdinalIgnoreCase)) return fullPath;

            var relativePath = fullPath.Substring(DirectoryPath.Length);
            if (relativePath.StartsWith(@"\"))
            {
                relativePath = relativePath.Substring(1);
            }

            return relativePath;
        }

        /// <summary>
        /// The base version reports that every path is synchronized. An override can return false
        /// together with a list of end points to consult, or return null for "unknown".
        /// </summary>
        protected virtual bool? IsAlwaysSynchronized(out IReadOnlyList<EndPointSynchronizer> endPoints)
        {
            endPoints = null;
            return true;
        }

        /// <summary>
        /// Rooted paths are rejected. When not every path is synchronized, the path counts as
        /// synchronized only if each listed end point says so; an empty list gives true.
        /// </summary>
        public virtual bool? IsSynchronized(string localRelativePath)
        {
            if (localRelativePath == null) throw new ArgumentNullException(nameof(localRelativePath));
            if (Path.IsPathRooted(localRelativePath)) throw new ArgumentException(null, nameof(localRelativePath));

            var alwaysSync = IsAlwaysSynchronized(out var endPoints);
            if (alwaysSync == null) return null;
            if (alwaysSync == true) return true;

            foreach (var ep in endPoints)
            {
                if (!ep.IsSynchronized(localRelativePath)) return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a sync entry from watcher data. Ids are in the local form because VolumeGuid is
        /// passed. Times are used as the event reports them, unlike CopyTo, which converts UTC to
        /// local time.
        /// </summary>
        protected virtual StateSyncEntry ToEntry(LocalFileSystemWatcherEventArgs localEvent)
        {
            if (localEvent == null) throw new ArgumentNullException(nameof(localEvent));

            var entry = new StateSyncEntry();
            entry.Id = GetId(VolumeGuid, localEvent.Id);
            entry.FileName = Path.GetFileName(localEvent.Path);
            entry.ParentId = GetId(VolumeGuid, localEvent.ParentId);
            entry.Attributes = ToAttributes(localEvent.Attributes);
            entry.CreationTime = localEvent.CreationTime;
            entry.LastWriteTime = localEvent.LastModificationTime;
            entry.Size = localEvent.Size;
            SetFileAttributes(entry, localEvent.Attributes);

            return entry;
        }

        /// <summary>
        /// The default watcher covers DirectoryPath with all synthesize options. Because this runs
        /// inside the constructor, an override must not rely on fields set by a derived
        /// constructor.
        /// </summary>
        protected virtual LocalFileSystemWatcher NewWatcher()
        {
            return new LocalFileSystemWatcher(DirectoryPath, LocalFileSystemWatcherSynthetizeOptions.All);
        }

        #region IDisposable Support
        private bool _disposedValue = false; // To detect redundant calls

        /// <summary>
        /// The watcher and scheduler are disposed only on the explicit Dispose path. The flag makes
        /// repeated calls do nothing. The finalizer passes false, so it only sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    Watcher?.Dispose();
                    _eventScheduler?.Dispose();
                }

                _disposedValue = true;
            }
        }

        ~LocalFileSystem()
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
        /// Get the global file id, assuming entry is on these local file system.
        /// </summary>
        protected string GetId(FileSystemEntry entry)
        {
            // A null entry gives a null id rather than an exception. An entry whose volume is
            // unknown throws.
            if (entry == null) return null;
            if (entry.Volume == null) throw new ArgumentException("Entry's volume cannot be determined.", nameof(entry));

            return GetId(entry.Volume.Guid, entry.Id);
        }

        /// <summary>
        /// Compose the global file id.
        /// </summary>
        protected string GetId(string volumeGuid, Guid id)
        {
            if (volumeGuid == null) throw new ArgumentNullException(nameof(volumeGuid));

            // Ids on this instance's volume omit the volume prefix. For example, a file on
            // VolumeGuid yields only the 32-digit "N" form of its id, while a file on another
            // volume yields that volume string followed by the same 32 digits.
            return volumeGuid == VolumeGuid
                ? id.ToString("N")             // Use local form.
                : volumeGuid + id.ToString("N");    // Use global form.
        }

        /// <summary>
        /// Reverses GetId. An empty string maps to the root (VolumeGuid, DirectoryId). A string
        /// with no backslash is read as a bare local GUID. Otherwise the string is split at the
        /// last backslash, and the volume part keeps that backslash. A malformed GUID part makes
        /// Guid.Parse throw FormatException.
        /// </summary>
        protected virtual Tuple<string, Guid> ParseId(string id)
        {
            if (id == null) throw new ArgumentNullException(nameof(id));

            if (id.Length == 0) return new Tuple<string, Guid>(VolumeGuid, DirectoryId);

            var i = id.LastIndexOf('\\');
            return i < 0
                ? new Tuple<string, Guid>(VolumeGuid, Guid.Parse(id))   // Local form: GUID
                : new Tuple<string, Guid>(id.Substring(0, i + 1), Guid.Parse(id.Substring(i + 1))); // Global form: \\?\Volume{volumeGuid}\GUID
        }

        protected virtual FileSystemEntry EntryFromId(string id)
        {
            // Null gives null. Otherwise the id is parsed, and FromId is asked not to throw when
            // the file cannot be opened.
            if (id == null) return null;

            var x = ParseId(id);
            return FileSystemEntry.FromId(x.Item1, x.Item2, throwOnError: false);
        }

        protected virtual bool IncludeEntry(FileSystemEntry entry)
        {
            // A null entry is excluded. Otherwise the Including handlers decide through
            // IsIncluded.
            if (entry == null) return false;

            var e = new LocalFileSystemEntryIncludeEventArgs(entry);
            OnIncluding(this, e);
            return e.IsIncluded;
        }

        /// <summary>
        /// Keeps only two bits. For example, ReadOnly|Hidden|Archive becomes Hidden, and a
        /// directory becomes Directory. All other bits are dropped, which is why the full set is
        /// also stored in extended data.
        /// </summary>
        protected virtual SyncEntryAttributes ToAttributes(FileAttributes attributes)
        {
            var syncAttributes = SyncEntryAttributes.None;
            if (attributes.HasFlag(FileAttributes.Directory))
            {
                syncAttributes |= SyncEntryAttributes.Directory;
            }
            if (attributes.HasFlag(FileAttributes.Hidden))
            {
                syncAttributes |= SyncEntryAttributes.Hidden;
            }
            return syncAttributes;
        }

        /// <summary>
        /// The reverse mapping: Directory and Hidden come back, and nothing else can be restored
        /// from a SyncEntryAttributes value.
        /// </summary>
        protected virtual FileAttributes ToAttributes(SyncEntryAttributes attributes)
        {
            var fileAttributes = (FileAttributes)0;
            if (attributes.HasFlag(SyncEntryAttributes.Directory))
            {
                fileAttributes |= FileAttributes.Directory;
            }
            if (attributes.HasFlag(SyncEntryAttributes.Hidden))
            {
                fileAttributes |= FileAttributes.Hidden;
            }
            return fileAttributes;
        }

        protected virtual StateSyncEntry NewSyncEntry(FileSystemEntry entry)
        {
            // Null yields null, which lets EnumerateEntries skip the child.
            if (entry == null) return null;

            var syncEntry = new StateSyncEntry();
            CopyTo(entry, syncEntry);

            return syncEntry;
        }

        /// <summary>
        /// Overwrites the id, name, attributes, times and size from disk. Times are converted from
        /// UTC to local time. ParentId is left as it was when the entry has no parent.
        /// </summary>
        protected virtual void CopyTo(FileSystemEntry fsEntry, StateSyncEntry entry)
        {
            if (fsEntry == null) throw new ArgumentNullException(nameof(fsEntry));
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            var id = GetId(fsEntry);
            entry.Id = id;
            entry.FileName = fsEntry.Name;
            if (fsEntry.Parent != null)
            {
                entry.ParentId = GetId(fsEntry.Parent);
            }
            entry.Attributes = ToAttributes(fsEntry.Attributes);
            entry.CreationTime = fsEntry.CreationTimeUtc.ToLocalTime();
            entry.LastWriteTime = fsEntry.LastWriteTimeUtc.ToLocalTime();
            entry.Size = fsEntry.Size;
            SetFileAttributes(entry, fsEntry.Attributes);
        }

        /// <summary>
        /// This is an iterator, so the argument checks run on the first MoveNext, not when the
        /// method is called. An unknown parent id yields an empty sequence.
        /// </summary>
        public virtual IEnumerable<StateSyncEntry> EnumerateEntries(SyncContext context, StateSyncEntry parentEntry, SyncEnumerateEntriesOptions options = null)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (parentEntry == null) throw new ArgumentNullException(nameof(parentEntry));
            if (parentEntry.Id == null) throw new ArgumentException(null, nameof(parentEntry));

            var entry = EntryFromId(parentEntry.Id);
            if (entry == null) yield break;

            options = options ?? new SyncEnumerateEntriesOptions();

            foreach (var child in EnumerateChildren(entry, options.Level))
            {
                // Cancellation ends the enumeration quietly, without throwing.
                if (options.CancellationToken.IsCancellationRequested) break;

                if (IncludeEntry(child))
                {
                    var se = NewSyncEntry(child);
                    if (se != null) yield return se;
                }
            }
        }

        /// <summary>
        /// Skipped unless the NotifyShell option is on or force is set. With ensureSTA, the shell
        /// notification is run through EnsureSTAThreadTask instead of on the calling thread.
        /// </summary>
        protected virtual void NotifyShell(SHCNE evt, string fullPath, bool force = false, bool ensureSTA = false)
        {
            if (fullPath == null) throw new ArgumentNullException(nameof(fullPath));
            if (!Path.IsPathRooted(fullPath)) throw new ArgumentException(null, nameof(fullPath));
            if (!force && !Options.NotifyShell) return;

            if (ensureSTA)
            {
                TaskUtilities.EnsureSTAThreadTask(() => ShellUtilities.ChangeNotify(evt, SHCNF.SHCNF_PATHW, fullPath.DenormalizePath()));
            }
            else
            {
                ShellUtilities.ChangeNotify(evt, SHCNF.SHCNF_PATHW, fullPath.DenormalizePath());
            }
        }

        // Utility

        private IEnumerable<FileSystemEntry> EnumerateChildren(FileSystemEntry fsEntry, EnumerationLevel level)
        {
            // AllChildren walks the whole subtree; any other level returns only direct children.
            // Both use a 4096 buffer.
            return level == EnumerationLevel.AllChildren
                    ? fsEntry.EnumerateAllChildren(FileSystemEntryEnumerationOptions.None, 4096, true)
                    : fsEntry.EnumerateChildren(bufferSize: 4096);
        }

        /// <summary>
        /// Creates a directory or an empty file through the NoEvents helpers, so the watcher does
        /// not echo the creation back, and then tells the shell.
        /// </summary>
        protected virtual void CreateEntry(SyncContext context, string path, StateSyncEntry entry)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (path == null) throw new ArgumentNullException(nameof(path));
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            Log(TraceLevel.Verbose, "Creating entry at path '" + path + "' entry " + entry.Trace(), nameof(CreateEntry));

            path.FileCreateDirectory(true);

            if (entry.IsDirectory)
            {
                var entryAttributes = FileSystemEntry.GetAttributesByPath(path);
                // A path that is already a directory is left alone, and no notification is sent
                // for it.
                if (!entryAttributes.HasFlag(FileAttributes.Directory))
                {
                    DirectoryCreateNoEvents(path, true);
                    NotifyShell(SHCNE.SHCNE_MKDIR, path);
                }
            }
            else
            {
                // File creation goes through FileCreate, whose WriteAllBytes of an empty array
                // leaves any existing file at this path at zero bytes.
                FileCreateNoEvents(path, true);
                NotifyShell(SHCNE.SHCNE_CREATE, path);
            }
        }

        // ISyncFileSystemRead, ISyncFileSystemWrite

        /// <summary>
        /// Get or create an entry.
        /// </summary>
        public virtual void GetOrCreateEntry(SyncContext context, StateSyncEntry entry, SyncGetEntryOptions options = null)
        {
            // Resolves the entry's path, creates the item only if it is missing and CanCreate is
            // set, and then copies the on-disk state back into entry. A blank FileName throws
            // ArgumentException.
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (entry == null) throw new ArgumentNullException(nameof(entry));
            if (String.IsNullOrWhiteSpace(entry.FileName)) throw new ArgumentException(null, nameof(entry));

            options = options ?? new SyncGetEntryOptions();

            FileSystemEntry fsEntry;

            string fullPath;

            if (options.IsTemporary)
            {
                // Temporary entries are placed directly in TempDirectoryPath by name. For example,
                // "report.docx" becomes TempDirectoryPath\report.docx, and ParentId is ignored.
                fullPath = Path.Combine(TempDirectoryPath, entry.FileName);
            }
            else
            {
                var parentFsEntry = EntryFromId(entry.ParentId);
                if (parentFsEntry == null)
                {
                    Log(TraceLevel.Warning, "Cannot find entry for parent id '" + entry.ParentId + "'.", nameof(GetOrCreateEntry));
                    // A parent that cannot be found or resolved only logs a warning, and entry is
                    // left untouched.
                    return;
                }

                var parentPath = GetFullPath(parentFsEntry, false);
                if (parentPath == null)
                {
                    Log(TraceLevel.Warning, "Cannot find entry path for parent id '" + entry.ParentId + "'.", nameof(GetOrCreateEntry));
                    return;
                }

                fullPath = Path.Combine(parentPath, entry.FileName);
            }

            // An item already at the path is reused whatever its id is, and its data overwrites
            // entry.
            fsEntry = FileSystemEntry.FromPath(fullPath, throwOnError: false);
            if (fsEntry == null)
            {
                // When the item is missing and CanCreate is false, the method returns without
                // calling CopyTo, so entry keeps its incoming values.
                if (!options.CanCreate) return;

                if (options.IsTemporary && !IOUtilities.PathIsChild(DirectoryPath, fullPath, true))
                {
                    // Temporary entries outside the sync root are not watched, so they are created directly.
                    fullPath.FileCreateDirectory(true);
                    if (entry.IsDirectory)
                    {
                        DirectoryCreate(fullPath, true);
                    }
                    else
                    {
                        FileCreate(fullPath, true);
                    }
                }
                else
                {
                    CreateEntry(context, fullPath, entry);
                }

                // The item is read again after creation. If it still cannot be read, CopyTo throws
                // ArgumentNullException.
                fsEntry = FileSystemEntry.FromPath(fullPath, throwOnError: false);
            }

            CopyTo(fsEntry, entry);
        }

        public virtual void DeleteEntry(SyncContext context, StateSyncEntry entry, SyncDeleteEntryOptions options = null)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (entry == null) throw new ArgumentNullException(nameof(entry));
            if (entry.Id == null) throw new ArgumentException(null, nameof(entry));

            // ParseId runs before anything else, so a malformed id throws here even when nothing
            // would have been deleted.
            var parse = ParseId(entry.Id);

            Log(TraceLevel.Verbose, "Deleting entry " + entry.Trace() + ".", nameof(DeleteEntry));

            var fsEntry = FileSystemEntry.FromId(parse.Item1, parse.Item2, throwOnError: false);
            // An id that no longer resolves to anything means there is nothing to delete, and the
            // method returns silently.
            if (fsEntry != null)
            {
                var fsParentEntry = fsEntry.Parent;
                if (fsParentEntry != null)
                {
                    var fsParentId = GetId(fsParentEntry);
                    // Deletion is refused when the item now sits under a different parent than the
                    // state expects. For example, if the file was moved from "docs" to "archive",
                    // its physical parent id no longer equals entry.ParentId, so it is kept.
                    if (fsParentId != entry.ParentId)
                    {
                        Log(TraceLevel.Warning, "Cannot delete entry " + entry.Trace() + " as its physical parent '" + GetFullPath(fsParentEntry, false) + "' id '" + fsParentId + "' does not match expected parent id '" + entry.ParentId + "'.", nameof(DeleteEntry));
                        return;
                    }
                }

                DeleteFileSystemEntry(context, entry, fsEntry, options);
            }
        }

        protected virtual void DeleteFileSystemEntry(SyncContext context, StateSyncEntry entry, FileSystemEntry fileSystemEntry, SyncDeleteEntryOptions options = null)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (entry == null) throw new ArgumentNullException(nameof(entry));
            if (fileSystemEntry == null) throw new ArgumentNullException(nameof(fileSystemEntry));
            if (entry.Id == null) throw new ArgumentException(null, nameof(entry));

            // Without options, nothing is unprotected and directories are not deleted recursively.
            var unprotect = options?.Unprotect ?? false;
            var recursive = options?.Recursive ?? false;

            var fullPath = GetFullPath(fileSystemEntry, false);
            // When the final path cannot be resolved, nothing is deleted, yet the shell is still
            // notified below with FullName.
            if (fullPath != null)
            {
                if (fileSystemEntry.IsDirectory)
                {
                    DirectoryDeleteNoEvents(fullPath, recursive, true);
                }
                else
                {
                    FileDeleteNoEvents(fullPath, unprotect, true);
                }
            }

            if (fileSystemEntry.IsDirectory)
            {
                NotifyShell(SHCNE.SHCNE_RMDIR, fileSystemEntry.FullName);
            }
            else
            {
                NotifyShell(SHCNE.SHCNE_DELETE, fileSystemEntry.FullName);
            }
        }

        protected virtual string GetFullPath(FileSystemEntry entry, bool throwOnError)
        {
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            // Returns the final path with a DOS volume name. With throwOnError false, callers test
            // the result for null.
            return entry.GetFinalPath(FinalPathOptions.VOLUME_NAME_DOS, throwOnError);
        }

        /// <summary>
        /// Renames under a Renamed filter that holds both the new and the old path, so the
        /// watcher's rename event is suppressed. Paths outside the root are only logged.
        /// </summary>
        private void EntryRenameNoEvents(string fullPath, string newName, bool throwOnError = true)
        {
            if (!IOUtilities.PathIsChild(DirectoryPath, fullPath, true))
            {
                Log(TraceLevel.Warning, "Cannot rename path '" + fullPath + "' to '" + newName + "' as it's not under sync root path.", nameof(EntryRenameNoEvents));
                return;
            }

            var filter = new LocalFileSystemEventFilter(SelfEventsFilterMaximumDuration);
            // If newName is itself rooted, Path.Combine returns it unchanged. This is how
            // UpdateEntry passes a full destination path for a move within the volume.
            var fullNewPath = Path.Combine(Path.GetDirectoryName(fullPath), newName);
            filter.Defs.Add(new LocalFileSystemEventFilterDef(WatcherChangeTypes.Renamed, fullNewPath, fullPath));
            WithSelfEventFilter(filter, () => EntryRename(fullPath, newName, throwOnError));
        }

        protected virtual void EntryRename(string fullPath, string newName, bool throwOnError = true)
        {
            FileSystemEntry.RenameByPath(fullPath, newName, throwOnError);
        }

        private void FileDeleteNoEvents(string fullPath, bool unprotect = false, bool throwOnError = true)
        {
            // Like every NoEvents helper, a path outside the root is logged and skipped, without
            // an exception even when throwOnError is true.
            if (!IOUtilities.PathIsChild(DirectoryPath, fullPath, true))
            {
                Log(TraceLevel.Warning, "Cannot delete file at path '" + fullPath + "' as it's not under sync root path.", nameof(FileDeleteNoEvents));
                return;
            }

            // The Deleted filter for the file's own path must be registered before FileDelete
            // runs, so the resulting watcher event is already covered.
            var filter = new LocalFileSystemEventFilter(SelfEventsFilterMaximumDuration);
            filter.Defs.Add(new LocalFileSystemEventFilterDef(WatcherChangeTypes.Deleted, fullPath));
            WithSelfEventFilter(filter, () => FileDelete(fullPath, unprotect, throwOnError));
        }

        protected virtual void FileDelete(string fullPath, bool unprotect = false, bool throwOnError = true)
        {
            fullPath.FileDelete(unprotect, throwOnError);
        }

        private void DirectoryDeleteNoEvents(string fullPath, bool recursive = false, bool throwOnError = true)
        {
            if (!IOUtilities.PathIsChild(DirectoryPath, fullPath, true))
            {
                Log(TraceLevel.Warning, "Cannot delete directory at path '" + fullPath + "' as it's not under sync root path.", nameof(DirectoryDeleteNoEvents));
                return;
            }

            // Covers only a Deleted event on the directory's own path.
            var filter = new LocalFileSystemEventFilter(SelfEventsFilterMaximumDuration);
            filter.Defs.Add(new LocalFileSystemEventFilterDef(WatcherChangeTypes.Deleted, fullPath));
            WithSelfEventFilter(filter, () => DirectoryDelete(fullPath, recursive, throwOnError));
        }

        protected virtual void DirectoryDelete(string fullPath, bool recursive = false, bool throwOnError = true)
        {
            fullPath.DirectoryDelete(recursive, throwOnError);
        }

        /// <summary>
        /// Internal rather than private, so other classes in the assembly can create directories
        /// without triggering sync events.
        /// </summary>
        internal void DirectoryCreateNoEvents(string fullPath, bool throwOnError = true)
        {
            if (!IOUtilities.PathIsChild(DirectoryPath, fullPath, true))
            {
                Log(TraceLevel.Warning, "Cannot create directory at path '" + fullPath + "' as it's not under sync root path.", nameof(DirectoryCreateNoEvents));
                return;
            }

            // Covers only a Created event on the new directory's path.
            var filter = new LocalFileSystemEventFilter(SelfEventsFilterMaximumDuration);
            filter.Defs.Add(new LocalFileSystemEventFilterDef(WatcherChangeTypes.Created, fullPath));
            WithSelfEventFilter(filter, () => DirectoryCreate(fullPath, throwOnError));
        }

        protected virtual void DirectoryCreate(string fullPath, bool throwOnError = true)
        {
            FileSystemEntry.CreateDirectoryByPath(fullPath, throwOnError);
        }

        private void FileCreateNoEvents(string fullPath, bool throwOnError = true)
        {
            if (!IOUtilities.PathIsChild(DirectoryPath, fullPath, true))
            {
                Log(TraceLevel.Warning, "Cannot create file at path '" + fullPath + "' as it's not under sync root path.", nameof(FileCreateNoEvents));
                return;
            }

            // Covers only a Created event on the new file's path.
            var filter = new LocalFileSystemEventFilter(SelfEventsFilterMaximumDuration);
            filter.Defs.Add(new LocalFileSystemEventFilterDef(WatcherChangeTypes.Created, fullPath));
            WithSelfEventFilter(filter, () => FileCreate(fullPath, throwOnError));
        }

        protected virtual void FileCreate(string fullPath, bool throwOnError = true)
        {
            if (fullPath == null) throw new ArgumentNullException(nameof(fullPath));

            // WriteAllBytes creates the file, or truncates an existing one. With throwOnError
            // false, any exception is swallowed.
            if (throwOnError)
            {
                System.IO.File.WriteAllBytes(fullPath, new byte[0]);
            }
            else
            {
                try
                {
                    System.IO.File.WriteAllBytes(fullPath, new byte[0]);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Both source and destination must lie under the root; otherwise the call is logged and
        /// nothing is copied. The filter covers both a Deleted and a Created event on the
        /// destination.
        /// </summary>
        private void FileOverwriteNoEvents(string sourceFullPath, string destinationFullPath, bool unprotect = true, bool throwOnError = true)
        {
            if (!IOUtilities.PathIsChild(DirectoryPath, sourceFullPath, true))
            {
                Log(TraceLevel.Warning, "Cannot copy file at path '" + sourceFullPath + "' to '" + destinationFullPath + "' as source is not under sync root path.", nameof(FileOverwriteNoEvents));
                return;
            }

            if (!IOUtilities.PathIsChild(DirectoryPath, destinationFullPath, true))
            {
                Log(TraceLevel.Warning, "Cannot copy file at path '" + sourceFullPath + "' to '" + destinationFullPath + "' as destination is not under sync root path.", nameof(FileOverwriteNoEvents));
                return;
            }

            var filter = new LocalFileSystemEventFilter(SelfEventsFilterMaximumDuration);
            filter.Defs.Add(new LocalFileSystemEventFilterDef(WatcherChangeTypes.Deleted, destinationFullPath));
            filter.Defs.Add(new LocalFileSystemEventFilterDef(WatcherChangeTypes.Created, destinationFullPath));
            WithSelfEventFilter(filter, () => FileOverwrite(sourceFullPath, destinationFullPath, unprotect, throwOnError));
        }

        protected virtual void FileOverwrite(string sourceFullPath, string destinationFullPath, bool unprotect = true, bool throwOnError = true)
        {
            // The unprotect and throwOnError flags are passed unchanged to the FileOverwrite
            // string extension.
            sourceFullPath.FileOverwrite(destinationFullPath, unprotect, throwOnError);
        }

        /// <summary>
        /// Makes disk match entry. A missing item is created when allowed. A name or parent that
        /// differs causes a rename or a move, and a move across volumes becomes a shell move.
        /// Afterwards times, attributes and size are compared, and the SetBasicInformation and
        /// SetSize hooks are applied.
        /// </summary>
        public virtual void UpdateEntry(SyncContext context, StateSyncEntry entry, SyncUpdateEntryOptions options = null)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            options = options ?? new SyncUpdateEntryOptions();

            // An empty or null Id is acceptable only when CanCreate allows creating the item.
            if (String.IsNullOrEmpty(entry.Id) && !options.CanCreate) throw new ArgumentException(nameof(entry));

            var fsEntry = String.IsNullOrEmpty(entry.Id) ? null : EntryFromId(entry.Id);
            if (fsEntry == null)
            {
                // An empty Id still logs this warning; only a null Id skips it.
                if (entry.Id != null)
                {
                    Log(TraceLevel.Warning, "Cannot find entry " + entry.Trace() + ".", nameof(UpdateEntry));
                }

                if (!options.CanCreate) return;

                // When creating, a missing parent or an unresolvable parent path throws SYN0013 or
                // SYN0032 instead of returning quietly as GetOrCreateEntry does.
                var fsParentEntry = EntryFromId(entry.ParentId);
                if (fsParentEntry == null)
                {
                    Log(TraceLevel.Warning, "Cannot find parent entry id '" + entry.ParentId + "'.", nameof(UpdateEntry));
                    throw new SynchronizationException("SYN0013: Cannot find parent entry id '" + entry.ParentId + "'.");
                }

                var parentPath = GetFullPath(fsParentEntry, false);
                if (parentPath == null)
                {
                    Log(TraceLevel.Warning, "Cannot find parent entry id '" + entry.ParentId + "' path.", nameof(UpdateEntry));
                    throw new SynchronizationException("SYN0032: Cannot find parent entry id '" + entry.ParentId + "' path.");
                }

                var path = Path.Combine(parentPath, entry.FileName);
                CreateEntry(context, path, entry);

                // The created item is read back with throwOnError true, and entry.Id is replaced
                // with its real id.
                fsEntry = FileSystemEntry.FromPath(path, throwOnError: true);

                entry.Id = GetId(fsEntry);
            }
            else
            {
                var entryParse = ParseId(entry.Id);

                var fsEntryParent = fsEntry.Parent;
                // fsEntry.Parent may be null, in which case GetId returns null and it is compared
                // as null below.
                var fsEntryParentId = GetId(fsEntryParent);

                // Names are compared case-insensitively, so a change of case only, such as "A.txt"
                // to "a.txt", does not cause a rename.
                if (!Conversions.EqualsIgnoreCase(entry.FileName, fsEntry.Name) || fsEntryParentId != entry.ParentId)
                {
                    // Same parent with a different name means a rename in place.
                    if (entry.ParentId == fsEntryParentId)
                    {
                        var newName = entry.FileName;

                        Log(TraceLevel.Verbose, "Renaming entry " + entry.Trace() + " fsEntry " + Trace(fsEntry) + " newName '" + newName + "'.", nameof(UpdateEntry));

                        EntryRenameNoEvents(GetFullPath(fsEntry, true), newName);

                        // After the rename the item is looked up again by its parsed id. If it
                        // cannot be found, no shell notification is sent and the attribute step
                        // below is skipped.
                        fsEntry = FileSystemEntry.FromId(entryParse.Item1, entryParse.Item2, throwOnError: false);
                        if (fsEntry != null)
                        {
                            if (fsEntry.IsDirectory)
                            {
                                NotifyShell(SHCNE.SHCNE_RENAMEFOLDER, fsEntry.FullName);
                            }
                            else
                            {
                                NotifyShell(SHCNE.SHCNE_RENAMEITEM, fsEntry.FullName);
                            }
                        }
                    }
                    else
                    {
                        var fsNewParentEntry = EntryFromId(entry.ParentId);
                        if (fsNewParentEntry == null)
                        {
                            Log(TraceLevel.Warning, "Cannot find parent entry id '" + entry.ParentId + "'.", nameof(UpdateEntry));
                            throw new SynchronizationException("SYN0014: Cannot find parent entry id '" + entry.ParentId + "'.");
                        }

                        var parentPath = GetFullPath(fsNewParentEntry, false);
                        if (parentPath == null)
                        {
                            Log(TraceLevel.Warning, "Cannot find parent entry id '" + entry.ParentId + "' path.", nameof(UpdateEntry));
                            throw new SynchronizationException("SYN0033: Cannot find parent entry id '" + entry.ParentId + "' path.");
                        }

                        // The parsed volume differs from VolumeGuid only when the id was in the
                        // global form, meaning the item sits on another volume.
                        if (entryParse.Item1 != VolumeGuid)
                        {
                            // Change of VolumeGuid means a move to a entry-in-different-volume folder. We need to copy it as a move is not possible.
                            var sourceFullPath = GetFullPath(fsEntry, true);
                            var destinationFullPath = Path.Combine(parentPath, entry.FileName);
                            destinationFullPath.FileCreateDirectory(true);

                            Log(TraceLevel.Verbose, "Moving between different volumes entry " + entry.Trace() + " from path '" + sourceFullPath + "' to path '" + destinationFullPath + "'.", nameof(UpdateEntry));

                            // The move is done through a shell FileOperation with no UI, and then
                            // the id is rebuilt from the item found at the destination.
                            using (var fileOperation = new FileOperation())
                            {
                                fileOperation.SetOperationFlags(FOF.FOF_NO_UI);
                                fileOperation.MoveItem(sourceFullPath, destinationFullPath);
                                fileOperation.PerformOperations();
                            }

                            fsEntry = FileSystemEntry.FromPath(destinationFullPath, throwOnError: true);
                            if (fsEntry.Volume == null) throw new InvalidOperationException("Entry's volume cannot be determined.");

                            // The id is rebuilt from the moved item's own volume, so it is in the
                            // local form when the destination is on VolumeGuid.
                            entry.Id = GetId(fsEntry.Volume.Guid, fsEntry.Id);
                        }
                        else
                        {
                            var newName = entry.FileName;
                            var newPath = Path.Combine(parentPath, newName);
                            newPath.FileCreateDirectory(true);

                            Log(TraceLevel.Verbose, "Moving entry " + entry.Trace() + " to path '" + newPath + "'.", nameof(UpdateEntry));

                            // newPath is a full path, so EntryRenameNoEvents resolves to it
                            // unchanged and the rename moves the item into the new parent.
                            EntryRenameNoEvents(GetFullPath(fsEntry, true), newPath);

                            fsEntry = FileSystemEntry.FromId(entryParse.Item1, entryParse.Item2, throwOnError: false);
                            if (fsEntry != null)
                            {
                                if (fsEntry.IsDirectory)
                                {
                                    NotifyShell(SHCNE.SHCNE_RENAMEFOLDER, fsEntry.FullName);
                                }
                                else
                                {
                                    NotifyShell(SHCNE.SHCNE_RENAMEITEM, fsEntry.FullName);
                                }
                            }
                        }
                    }
                }
            }

            // Skipped when the item could not be found after a rename or move.
            if (fsEntry != null)
            {
                var updated = false;
                var setFlags = DiffReasons.None;

                // Times are compared after NormalizeDateTime, with the disk's UTC times converted
                // to local time first, so a difference removed by normalization does not trigger
                // SetBasicInformation.
                if (context.MultiPointSynchronizer.NormalizeDateTime(entry.CreationTime) != context.MultiPointSynchronizer.NormalizeDateTime(fsEntry.CreationTimeUtc.ToLocalTime()))
                {
                    Log(TraceLevel.Verbose, "Entry creationTime: " + entry.CreationTime.ToLocalTime().ToString("O") + " fs creationTime: " + fsEntry.CreationTimeUtc.ToLocalTime().ToString("O"), nameof(UpdateEntry));
                    setFlags |= DiffReasons.EntryCreationTime;
                }
                if (context.MultiPointSynchronizer.NormalizeDateTime(entry.LastWriteTime) != context.MultiPointSynchronizer.NormalizeDateTime(fsEntry.LastWriteTimeUtc.ToLocalTime()))
                {
                    Log(TraceLevel.Verbose, "Entry lastWriteTime: " + entry.LastWriteTime.ToLocalTime().ToString("O") + " fs lastWriteTime: " + fsEntry.LastWriteTimeUtc.ToLocalTime().ToString("O"), nameof(UpdateEntry));
                    setFlags |= DiffReasons.EntryLastWriteTime;
                }

                // Only the Directory and Hidden bits are compared, because both sides go through
                // the SyncEntryAttributes form.
                if (entry.Attributes != ToAttributes(fsEntry.Attributes))
                {
                    Log(TraceLevel.Verbose, "Entry attributes: " + entry.Attributes + " fs attributes: " + fsEntry.Attributes, nameof(UpdateEntry));
                    setFlags |= DiffReasons.EntryAttributes;
                }

                // Any of the three reasons leads to a single SetBasicInformation call. For
                // example, creation time together with attributes gives flags 5.
                if (setFlags != 0)
                {
                    Log(TraceLevel.Verbose, "Setting basic information for entry " + entry.Trace() + ". Reason(s): " + setFlags, nameof(UpdateEntry));

                    if (SetBasicInformation(context, entry))
                    {
                        updated = true;
                    }
                }

                // The base SetSize changes nothing and returns true, so a size difference alone is
                // enough to reach UpdateFileSystemEntry.
                if (entry.Size != fsEntry.Size)
                {
                    Log(TraceLevel.Verbose, "Setting size for entry " + entry.Trace() + " to fsEntry " + Trace(fsEntry), nameof(UpdateEntry));

                    if (SetSize(context, entry))
                    {
                        updated = true;
                    }
                }

                if (updated)
                {
                    // In the base class this hook only validates its arguments.
                    UpdateFileSystemEntry(context, entry, fsEntry);
                }
            }
        }

        /// <summary>
        /// Builds a one-line description of an item for log messages: its quoted name, id, size and
        /// allocation size.
        /// </summary>
        internal static string Trace(FileSystemEntry entry)
        {
            var s = "'" + entry.Name + "' id:" + entry.Id;

            // Following may throw if opened files.
            s += " size:" + entry.Size + " allocsize:" + entry.AllocationSize;

            return s;
        }

        /// <summary>
        /// Records which compared values differed, for the log message. Values combine, for example
        /// EntryCreationTime|EntryAttributes is 5.
        /// </summary>
        [Flags]
        private enum DiffReasons
        {
            None = 0,
            EntryCreationTime = 1,
            EntryLastWriteTime = 2,
            EntryAttributes = 4,
        }

        /// <summary>
        /// Hook for subclasses, called after a successful basic-information or size update. It does
        /// nothing beyond the argument checks.
        /// </summary>
        protected virtual void UpdateFileSystemEntry(SyncContext context, StateSyncEntry entry, FileSystemEntry fileSystemEntry, SyncUpdateEntryOptions options = null)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (entry == null) throw new ArgumentNullException(nameof(entry));
            if (fileSystemEntry == null) throw new ArgumentNullException(nameof(fileSystemEntry));
        }

        /// <summary>
        /// Hook for subclasses. It returns true without changing the file's size.
        /// </summary>
        protected virtual bool SetSize(SyncContext context, StateSyncEntry entry)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            return true;
        }

        /// <summary>
        /// Applies the entry's creation and last write times and its attributes by file id, then
        /// notifies the shell. It always returns true.
        /// </summary>
        protected virtual bool SetBasicInformation(SyncContext context, StateSyncEntry entry)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            var entryParse = ParseId(entry.Id);

            var attributes = FileSystemEntry.GetAttributesById(entryParse.Item1, entryParse.Item2);
            // The existing bits are ORed with the entry's Directory and Hidden bits, so Hidden can
            // be added but never cleared here. For example, Archive|Hidden with entry attributes
            // None stays Archive|Hidden.
            var newAttributes = attributes | ToAttributes(entry.Attributes);

            FileSystemEntry.SetBasicInformationById(
                entryParse.Item1,
                entryParse.Item2,
                entry.CreationTime.LocalDateTime,
                DateTime.MinValue,
                entry.LastWriteTime.LocalDateTime,
                DateTime.MinValue,
                newAttributes,
                true);

            var newFsEntry = FileSystemEntry.FromId(entryParse.Item1, entryParse.Item2, throwOnError: false);
            if (newFsEntry != null)
            {
                if (newFsEntry.IsDirectory)
                {
                    NotifyShell(SHCNE.SHCNE_UPDATEDIR, newFsEntry.FullName);
                }
                else
                {
                    NotifyShell(SHCNE.SHCNE_UPDATEITEM, newFsEntry.FullName);
                }
            }

            return true;
        }

        // IDirectContentAccess

        public virtual async Task SetEntryContentAsync(SyncContext context, StateSyncEntry entry, Stream input, SyncSetEntryContentOptions options = null)
        {
            // Writes input into the file identified by entry.Id, then notifies the shell that the
            // item was updated.
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (input == null) throw new ArgumentNullException(nameof(input));
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            var eid = ParseId(entry.Id);

            // Opened by id with write access, read sharing and the write-through flag. The
            // SafeFileHandle takes ownership of the handle and closes it with the stream.
            var handle = FileSystemEntry.OpenById(eid.Item1, eid.Item2, FileAccess.Write, FileShare.Read, write_through_flag: true);

            using (var fs = new FileStream(new SafeFileHandle(handle, true), FileAccess.Write))
            {

                if (options != null)
                {
                    // A partial write: for example, Offset 1024 and Count 4096 seek to byte 1024,
                    // copy at most 4096 bytes, and return early, so no shell notification is sent.
                    if (options.Offset > 0) fs.Seek(options.Offset, SeekOrigin.Begin);

                    if (options.Count > 0)
                    {
                        await input.CopyToAsync(fs, options.CancellationToken, options.Count).ConfigureAwait(false);
                        return;
                    }
                }

                // Without a positive Count, the whole input is copied, using an 81920 buffer and
                // the options' token when options are given.
                if (options != null)
                {
                    await input.CopyToAsync(fs, bufferSize: 81920, options.CancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await input.CopyToAsync(fs).ConfigureAwait(false);
                }
            }

            // The shell is notified only after the stream is closed, and only if the item can
            // still be found by id.
            var fsEntry = FileSystemEntry.FromId(eid.Item1, eid.Item2, throwOnError: false);
            if (fsEntry != null)
            {
                NotifyShell(SHCNE.SHCNE_UPDATEITEM, fsEntry.FullName);
            }
        }

        /// <summary>
        /// Reads the file identified by entry.Id into output, honouring Offset and Count the same
        /// way as the write path.
        /// </summary>
        public virtual async Task GetEntryContentAsync(SyncContext context, StateSyncEntry entry, Stream output, SyncGetEntryContentOptions options = null)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (entry == null) throw new ArgumentNullException(nameof(entry));
            if (output == null) throw new ArgumentNullException(nameof(output));

            var eid = ParseId(entry.Id);

            // Read, write and delete sharing keep this read from blocking other processes that
            // write to or delete the file meanwhile.
            var handle = FileSystemEntry.OpenById(eid.Item1, eid.Item2, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete, write_through_flag: false);

            using (var fs = new FileStream(new SafeFileHandle(handle, true), FileAccess.Read))
            {
                if (options != null)
                {
                    if (options.Offset > 0) fs.Seek(options.Offset, SeekOrigin.Begin);

                    if (options.Count > 0)
                    {
                        await fs.CopyToAsync(output, options.CancellationToken, options.Count).ConfigureAwait(false);
                        return;
                    }
                }

                if (options != null)
                {
                    await fs.CopyToAsync(output, bufferSize: 81920, options.CancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await fs.CopyToAsync(output).ConfigureAwait(false);
                }
            }
        }

        // Content direct access

        public virtual string GetSourceDownloadFileName(SyncContext context, StateSyncChange change)
        {
            // Returns only the name part of the change's path; for example, "docs\a.txt" gives
            // "a.txt".
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (change == null) throw new ArgumentNullException(nameof(change));

            return Path.GetFileName(change.FilePath);
        }

        public virtual string GetSourceDownloadLocalPath(SyncContext context, StateSyncChange change)
        {
            // Points at the synced file itself under the root; for example, "docs\a.txt" gives
            // DirectoryPath\docs\a.txt.
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (change == null) throw new ArgumentNullException(nameof(change));

            return Path.Combine(DirectoryPath, change.FilePath);
        }

        public virtual void ClearTemporaryFiles(SyncContext context, StateSyncChange change)
        {
            // The base version leaves nothing behind to clean, so it only validates its arguments.
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (change == null) throw new ArgumentNullException(nameof(change));
        }

        public virtual void ApplyContentChange(SyncContext context, StateSyncEntry entry, SyncJobChange jobChange)
        {
            // Copies downloaded content into place under the root without generating watcher
            // events, then refreshes entry.Id and notifies the shell.
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (entry == null) throw new ArgumentNullException(nameof(entry));
            if (jobChange == null) throw new ArgumentNullException(nameof(jobChange));
            if (jobChange.Change == null) throw new ArgumentException(null, nameof(jobChange));

            // The source location comes from the synchronizer's ContentMover, which may or may not
            // be this instance.
            var sourcePath = context.MultiPointSynchronizer.ContentMover.GetSourceDownloadLocalPath(context, jobChange.Change);
            var destinationPath = Path.Combine(DirectoryPath, jobChange.Change.FilePath);
            Log(TraceLevel.Verbose, "Overwriting destination '" + destinationPath + "' from source '" + sourcePath + "'.", nameof(ApplyContentChange));

            // A source or destination outside the root is only logged, and no copy is made. The
            // destination is still read back below.
            FileOverwriteNoEvents(sourcePath, destinationPath);

            var fsEntry = FileSystemEntry.FromPath(destinationPath, throwOnError: true);
            // The id is taken again from the file now at the destination path. FromPath is called
            // with throwOnError true, so a missing file throws before this point.
            entry.Id = GetId(fsEntry);

            if (fsEntry != null)
            {
                NotifyShell(SHCNE.SHCNE_UPDATEITEM, fsEntry.FullName);
            }
        }
    }
}
