/*
 * Keeps one endpoint's file system and the shared synchronization state of its
 * MultiPointSynchronizer in step, in both directions. On the inbound side, file system events are
 * buffered and flushed by a one-shot timer once no new event has arrived for the grouping timeout.
 * SendEvents then works out which parent folders were touched and orders them so ancestors come
 * first. For each one, UpdateState compares the stored children with a fresh enumeration and saves
 * the resulting created, moved, changed, content-changed and deleted entries as sync changes, in
 * one transaction, through the event sink. On the outbound side, RunJobAsync replays a job's
 * changes in event-time order through ApplyChangeAsync, whose per-type methods write to the file
 * system, update the state entry and remove the applied job change. _eventSink must be set before
 * UpdateState or AddSyncChange runs, or they throw SYN0001.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core.Synchronization
{
    public class EndPointSynchronizer : ISyncEntryComparer, IDisposable
    {
        /// <summary>
        /// The entry comparer behind the public HasEntry* methods. It is the file system itself
        /// when that implements ISyncEntryComparer, otherwise this instance, whose explicit
        /// interface implementations at the end of the events region hold the default rules.
        /// </summary>
        private readonly ISyncEntryComparer _comparer;
        /// <summary>
        /// One-shot timer that drives SendEvents. OnFileSystemEvent re-arms it on every batch, so
        /// buffered events flush only after EventsGroupingTimeout milliseconds without a new batch.
        /// It is null when the file system raises no events.
        /// </summary>
        private readonly Timer _eventsTimer;
        /// <summary>
        /// Buffer of pending file system events. OnFileSystemEvent fills it and SendEvents reads it
        /// on the timer thread. It is null when the file system does not implement
        /// ISyncFileSystemEvents, and the null-conditional calls rely on that.
        /// </summary>
        private readonly ConcurrentList<SyncFileSystemEvent> _events;
        /// <summary>Last event sink. Reset to null when disposing.</summary>
        internal ISyncEventsSink _eventSink;
        /// <summary>
        /// Makes Dispose idempotent: the second and later calls do nothing.
        /// </summary>
        private bool _disposedValue = false;

        /// <summary>
        /// The constructor probes the file system once for each optional capability interface. A
        /// null capability property means the capability is absent, and the rest of the class
        /// branches on those nulls instead of testing types again. Null multipoint synchronizer,
        /// identifier or file system arguments throw ArgumentNullException, and null options mean
        /// defaults.
        /// </summary>
        public EndPointSynchronizer(MultiPointSynchronizer multipointSynchronizer, string identifier, ISyncFileSystem fileSystem, EndPointSynchronizerOptions options = null)
        {
            if (multipointSynchronizer == null) throw new ArgumentNullException(nameof(multipointSynchronizer));
            if (identifier == null) throw new ArgumentNullException(nameof(identifier));
            if (fileSystem == null) throw new ArgumentNullException(nameof(fileSystem));
            MultiPointSynchronizer = multipointSynchronizer;
            Identifier = identifier;
            FileSystem = fileSystem;
            Options = options ?? new EndPointSynchronizerOptions();
            // When the options give no priority, it becomes the number of endpoints already
            // registered plus one. For example, with two endpoints present at construction time
            // this one gets 3.
            SynchronizationStatePriority = Options.SynchronizationStatePriority ?? multipointSynchronizer.EndPoints.Count + 1;
            // Falling back to this makes the explicit ISyncEntryComparer implementations below the
            // default comparison rules.
            _comparer = fileSystem as ISyncEntryComparer ?? this;
            FileSystemRead = fileSystem as ISyncFileSystemRead;
            FileSystemWrite = fileSystem as ISyncFileSystemWrite;
            FileSystemWriteAsync = fileSystem as ISyncFileSystemWriteAsync;
            FileSystemEvents = fileSystem as ISyncFileSystemEvents;
            FileSystemDestination = fileSystem as ISyncFileSystemDestination;
            FileSystemSynchronizationState = fileSystem as ISyncFileSystemSynchronizationState;
            FileSystemSynchronizationEventsSink = fileSystem as ISyncFileSystemSynchronizationEventsSink;
            EnableDirectContentAccess = Options.EnableDirectContentAccess;
            // DirectContentAccess stays null unless the option enables it, even when the file
            // system implements IDirectContentAccess. That null steers NeedsUpload and
            // ApplyCreatedOrChangedChangeAsync to the upload-based path.
            if (EnableDirectContentAccess)
            {
                DirectContentAccess = fileSystem as IDirectContentAccess;
            }
            EventsGroupingTimeout = Options.EventsGroupingTimeout;
            // A zero or negative option value means the value is inherited from the multipoint
            // synchronizer. For example, EventsGroupingTimeout 0 in the options takes the parent's
            // grouping timeout.
            if (EventsGroupingTimeout <= 0)
            {
                EventsGroupingTimeout = MultiPointSynchronizer.EventsGroupingTimeout;
            }
            JobMaximumErrorCount = Options.JobMaximumErrorCount;
            // Same inheritance rule as the grouping timeout. The JobMaximumErrorCount > 0 guard in
            // RunJobAsync still covers a parent value that is itself zero or negative.
            if (JobMaximumErrorCount <= 0)
            {
                JobMaximumErrorCount = MultiPointSynchronizer.JobMaximumErrorCount;
            }
            ChecksEntryIdsUnicity = MultiPointSynchronizer.ChecksEntryIdsUnicity;
            UploadsWaitForParents = Options.UploadsWaitForParents;
            ProcessEvents = Options.ProcessEvents;
            // The buffer, the timer and the subscription exist only for file systems that raise
            // events. Every incoming event goes through OnFileSystemEvent, which applies the
            // ProcessEvents and read-only filters.
            if (FileSystemEvents != null)
            {
                _events = new ConcurrentList<SyncFileSystemEvent>();
                // The timer is created with no due time, so it stays idle until OnFileSystemEvent
                // calls Change on it.
                _eventsTimer = new Timer(new TimerCallback(SendEvents));
                FileSystemEvents.Event += (object s, SyncFileSystemEventArgs e) => OnFileSystemEvent(e);
                if (Options.StartEventMonitoring)
                {
                    StartEventMonitoring();
                }
            }

            // These lines log the raw option values, not the resolved ones. A grouping timeout or
            // error count logged as 0 has actually been inherited from the multipoint
            // synchronizer.
            Log(TraceLevel.Info, "Options.ClearState: " + Options.ClearState);
            Log(TraceLevel.Info, "Options.DontDisposeFileSystem: " + Options.DontDisposeFileSystem);
            Log(TraceLevel.Info, "Options.EnableDirectContentAccess: " + Options.EnableDirectContentAccess);
            Log(TraceLevel.Info, "Options.EventsGroupingTimeout: " + Options.EventsGroupingTimeout);
            Log(TraceLevel.Info, "Options.JobMaximumErrorCount: " + Options.JobMaximumErrorCount);
            Log(TraceLevel.Info, "Options.OrphanedEntriesMaximumLifetime: " + Options.OrphanedEntriesMaximumLifetime);
            Log(TraceLevel.Info, "Options.ProcessEvents: " + Options.ProcessEvents);
            Log(TraceLevel.Info, "Options.StartEventMonitoring: " + Options.StartEventMonitoring);
            Log(TraceLevel.Info, "Options.SynchronizationStatePriority: " + Options.SynchronizationStatePriority);
            Log(TraceLevel.Info, "Options.UploadsWaitForParents: " + Options.UploadsWaitForParents);
        }

        #region Public/Protected

        public string Identifier { get; }
        public int SynchronizationStatePriority { get; }
        public ISyncFileSystem FileSystem { get; }
        public ISyncFileSystemRead FileSystemRead { get; }
        public ISyncFileSystemWrite FileSystemWrite { get; }
        public ISyncFileSystemWriteAsync FileSystemWriteAsync { get; }
        public ISyncFileSystemEvents FileSystemEvents { get; }
        public ISyncFileSystemDestination FileSystemDestination { get; }
        public ISyncFileSystemSynchronizationState FileSystemSynchronizationState { get; }
        public ISyncFileSystemSynchronizationEventsSink FileSystemSynchronizationEventsSink { get; }
        public IDirectContentAccess DirectContentAccess { get; }

        public virtual bool ChecksEntryIdsUnicity { get; }
        public virtual bool UploadsWaitForParents { get; }
        /// <summary>
        /// True only when content can neither be written directly nor be fetched on demand, which
        /// means file bytes must travel through uploads and temporary files.
        /// </summary>
        internal bool NeedsUpload => DirectContentAccess == null && !FileSystem.HasCapability(SyncFileSystemCapability.OnDemandContent);
        /// <summary>
        /// Null-conditional on the owner, although the constructor never leaves
        /// MultiPointSynchronizer null.
        /// </summary>
        public ISyncStateProvider StateProvider => MultiPointSynchronizer?.StateProvider;

        public MultiPointSynchronizer MultiPointSynchronizer { get; }
        public EndPointSynchronizerOptions Options { get; }
        public int EventsGroupingTimeout { get; }
        public int JobMaximumErrorCount { get; }

        /// <summary>
        /// Gets or sets a value indicating whether synchronization events are sent to <see cref="MultiPointSynchronizer"/>.
        /// </summary>
        /// <value>
        /// <c>true</c> if synchronization events are sent to <see cref="MultiPointSynchronizer"/>; 
        /// otherwise, <c>false</c>.
        /// </value>
        public virtual bool ProcessEvents { get; set; }


        /// <summary>
        /// The priority to apply when used as synchronization source.
        /// </summary>
        public virtual int PriorityAsSource { get; set; }

        public bool EnableDirectContentAccess { get; }

        #endregion

        #region IMultiPointSyncEndPoint

        /// <summary>
        /// Start and Stop are empty hooks that subclasses can override. Neither touches event
        /// monitoring, which has its own pair of methods.
        /// </summary>
        public virtual void Start()
        {
        }

        public virtual void Stop()
        {
        }

        /// <summary>
        /// Does nothing for file systems without events, because FileSystemEvents is null then.
        /// </summary>
        public virtual void StartEventMonitoring()
        {
            FileSystemEvents?.StartEventMonitoring();
        }

        public virtual void StopEventMonitoring()
        {
            FileSystemEvents?.StopEventMonitoring();
        }

        #endregion

        #region Log

        /// <summary>
        /// Every message is prefixed with "EPS(" plus the identifier, so log lines from several
        /// endpoints can be told apart. CallerMemberName supplies the calling method's name unless
        /// one is passed.
        /// </summary>
        public virtual void Log(TraceLevel level, object value, [CallerMemberName] string methodName = null)
            => MultiPointSynchronizer.Log(level, "EPS(" + Identifier + "):" + value, methodName);

        #endregion

        #region Events

        /// <summary>
        /// Factory for the StateEvent items collected by UpdateState and AddSyncChange. A subclass
        /// can override it to produce a derived type, but it must not return null, because
        /// AddSyncChange throws InvalidOperationException on null.
        /// </summary>
        protected virtual StateEvent NewStateEvent(StateSyncEntry entry, StateSyncEntry oldEntry = null, SyncFileSystemEvent @event = null)
            => new StateEvent(entry, oldEntry, @event);

        /// <summary>
        /// Factory for the diff that UpdateState passes to TransactedSaveStateDiff. A null result
        /// makes UpdateState throw InvalidOperationException.
        /// </summary>
        protected virtual StateDiff NewStateDiff(
            IReadOnlyList<StateEvent> createdEntries,
            IReadOnlyList<StateEvent> movedEntries,
            IReadOnlyList<StateEvent> changedEntries,
            IReadOnlyList<StateEvent> contentChangedEntries,
            IReadOnlyList<StateEvent> deletedEntries)
            => new StateDiff(createdEntries, movedEntries, changedEntries, contentChangedEntries, deletedEntries);

        /// <summary>
        /// Reconciles the stored children of parentId with the file system's current children and
        /// saves the difference. sortedEvents is consulted only to recognise moves, to supply old
        /// entries and to supply event times; the actual classification comes from comparing the
        /// two listings. Cancellation is checked at many points, and a cancelled call returns
        /// without saving anything.
        /// </summary>
        public virtual void UpdateState(string parentId, IReadOnlyList<SyncFileSystemEvent> sortedEvents, SyncEnumerateEntriesOptions options = null)
        {
            if (parentId == null) throw new ArgumentNullException(nameof(parentId));
            if (sortedEvents == null) throw new ArgumentNullException(nameof(sortedEvents));
            // Endpoints that cannot be read return before any state or sink check, so a write-only
            // endpoint never produces changes.
            if (FileSystemRead == null) return; // Update nothing

            MultiPointSynchronizer.CheckStateReadOnly();

            options = options ?? new SyncEnumerateEntriesOptions();
            // Trace
            Log(TraceLevel.Verbose, "Updating state. ParentId:" + parentId + " Events:" + sortedEvents.Count, nameof(UpdateState));

            #region Prepare

            // The sink is fetched before any enumeration, so a disconnected endpoint throws
            // SYN0001 before doing work.
            var sink = CheckEventSink();

            // Dictionary of state entries (after)
            var stateEntries = new Dictionary<string, StateSyncEntry>();
            // State children keyed by id. Invalid and temporary entries are left out, so they can
            // never be reported as deleted. Dictionary.Add throws if the provider returns the same
            // id twice.
            foreach (var entry in StateProvider.EnumerateEntries(this, parentId, options))
            {
                if (options.CancellationToken.IsCancellationRequested) return;
                if (!MultiPointSynchronizer.IsValidEntry(entry))
                {
                    Log(TraceLevel.Warning, "State entry " + entry.Trace() + " is invalid and was discarded.");
                    continue;
                }

                if (MultiPointSynchronizer.ContentMover.IsTemporaryFile(entry.FileName))
                {
                    Log(TraceLevel.Warning, "State entry " + entry.Trace() + " is temporary and was discarded.");
                    continue;
                }

                stateEntries.Add(entry.Id, entry);
            }

            // staleTemporaryEntries collects temporary files found on disk while no job exists, to
            // be deleted after saving. filteredIds collects the ids of entries that collide on a
            // name.
            var staleTemporaryEntries = new List<StateSyncEntry>();
            var filteredIds = new HashSet<string>();
            var fileSystemEntries = new Dictionary<string, StateSyncEntry>();

            // Dictionary by duplicated name of file system entries (after)
            var fileSystemEntriesByName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            IReadOnlyList<StateSyncEntry> children;
            try
            {
                // When enumeration fails, a retry of the same call is queued for when the
                // synchronizer is idle, and the exception is still rethrown to the caller.
                children = EnumerateChildEntries(parentId, options);
            }
            catch (Exception ex)
            {
                Log(TraceLevel.Warning, "EnumerateChildEntries has raised an error (retrying when idle): " + ex);
                MultiPointSynchronizer.RunWhenIdle(() => UpdateState(parentId, sortedEvents, options), null);
                throw;
            }

            // Counts jobs of every endpoint, not only this one, so a job anywhere protects
            // temporary files from deletion here.
            var activeJob = StateProvider.EnumerateJobs().Any();
            foreach (var entry in children)
            {
                if (options.CancellationToken.IsCancellationRequested) return;
                if (!MultiPointSynchronizer.IsValidEntry(entry))
                {
                    Log(TraceLevel.Warning, "FileSystem entry " + entry.Trace() + " is invalid and was discarded.");
                    continue;
                }

                if (MultiPointSynchronizer.ContentMover.IsTemporaryFile(entry.FileName))
                {
                    Log(TraceLevel.Warning, "FileSystem entry " + entry.Trace() + " is temporary and was discarded.");
                    // Don't delete if active job. This temporary entry may be part of a job change in progress.
                    if (activeJob)
                    {
                        continue; 
                    }
                    staleTemporaryEntries.Add(entry);
                    continue;
                }

                Log(TraceLevel.Verbose, "FileSystem entry " + entry.Trace());

                // The key joins the parent id and the name with a NUL character, so the boundary
                // between them cannot be confused. The dictionary ignores case, so in parent "p1"
                // the names "Report.txt" and "report.txt" collide and both entries are discarded.
                var nameKey = entry.ParentId + "\0" + entry.Name;
                if (fileSystemEntriesByName.TryGetValue(nameKey, out string existingEntryId))
                {
                    // More than one entry in a folder with the same name!
                    // Some file system does not enforce name constraints at the source endpoint level.
                    // Skip/Discard both.

                    Log(TraceLevel.Warning, "FileSystem entry " + entry.Trace() + " has the same name '" + entry.Name + "' as entry with id '" + existingEntryId + "'. All entries with this name in the parent id '" + entry.ParentId + "' have been discarded, as only one entry with a given name can exist in a given folder.");
                    // The first entry with the name has already been added, so it is taken out
                    // again. Later entries with the same name still hit the stored id and are
                    // discarded the same way.
                    fileSystemEntries.Remove(existingEntryId);
                    filteredIds.Add(entry.Id);
                    filteredIds.Add(existingEntryId);

                    continue;
                }

                fileSystemEntriesByName[nameKey] = entry.Id;
                // Add throws ArgumentException if the enumeration yields one id twice, when the id
                // check in EnumerateAllChildren is not active.
                fileSystemEntries.Add(entry.Id, entry);
            }
            fileSystemEntriesByName.Clear();

            var createdEntries = new List<StateEvent>();
            var movedEntries = new List<StateEvent>();
            var changedEntries = new List<StateEvent>();
            var contentChangedEntries = new List<StateEvent>();

            #endregion

            #region Determining

            // Each file system entry gets at most one category. A new id is Created or Moved,
            // depending on the events. A known id is checked in order: moved first, then content
            // changed, then changed. A file whose only difference is LastWriteTime therefore lands
            // in contentChangedEntries, because the content check also compares that time.
            foreach (var kv in fileSystemEntries)
            {
                if (options.CancellationToken.IsCancellationRequested) return;
                if (filteredIds.Contains(kv.Key))
                {
                    // Filtered duplicates name entries
                    stateEntries.Remove(kv.Key);
                    continue;
                }
                var fileSystemEntry = kv.Value;
                if (!stateEntries.TryGetValue(kv.Key, out var stateEntry))
                {
                    // An id missing from state can still be a move when the provider reported one.
                    // In that case the Moved event's OldEntry describes where the entry came from.
                    var evt = sortedEvents.FirstOrDefault(e => e.Type == SyncFileSystemEventType.Moved && e.Entry.Id == kv.Key);
                    if (evt != null)
                    {
                        // For example, Created at t1 followed by Moved at t2, where t1 <= t2, is
                        // treated as a plain creation of the entry at its final place. A Moved
                        // event with no earlier Created event becomes a move from evt.OldEntry.
                        var created = sortedEvents.FirstOrDefault(e => e.Type == SyncFileSystemEventType.Created && e.Entry.Id == kv.Key && e.EventTime <= evt.EventTime);
                        if (created != null)
                        {
                            // Created entry. Move event was before the creation
                            // Treat it as a creation event.
                            createdEntries.Add(NewStateEvent(fileSystemEntry));
                        }
                        else
                        {
                            // Wait for real Moved entry
                            movedEntries.Add(NewStateEvent(fileSystemEntry, evt.OldEntry, evt));
                        }
                        continue;
                    }

                    createdEntries.Add(NewStateEvent(fileSystemEntry));
                    continue;
                }

                // Remove it so we know all left entries are Deleted entries
                stateEntries.Remove(kv.Key);

                // ISyncFileSystemDestination
                // Moved
                if (HasEntryMoved(stateEntry, fileSystemEntry))
                {
                    movedEntries.Add(NewStateEvent(fileSystemEntry, stateEntry));
                    continue;
                }

                // ISyncFileSystemDestination
                // ContentChanged
                if (HasEntryContentChanged(stateEntry, fileSystemEntry))
                {
                    contentChangedEntries.Add(NewStateEvent(fileSystemEntry));
                    continue;
                }

                // ISyncFileSystemDestination
                // Changed
                if (HasEntryChanged(stateEntry, fileSystemEntry))
                {
                    changedEntries.Add(NewStateEvent(fileSystemEntry));
                    continue;
                }

                // No change
            }

            // Whatever is still in stateEntries at this point is a deletion candidate. The
            // Conflict figure counts the ids discarded for name collisions.
            Log(TraceLevel.Verbose, "Phase #1 Created:" + createdEntries.Count + " Moved:" + movedEntries.Count + " Changed:" + changedEntries.Count + " ContentChanged:" + contentChangedEntries.Count + " Deleted:" + stateEntries.Count + " Conflict:" + filteredIds.Count);

            #endregion

            #region Create/Delete

            // Stop here if there are no changes
            if (createdEntries.Count == 0 && movedEntries.Count == 0 && changedEntries.Count == 0 && contentChangedEntries.Count == 0 && stateEntries.Count == 0)
            {
                // There were only stale temporary entries, delete them
                DeleteStaleTemporaryEntriesAsync(staleTemporaryEntries, options.CancellationToken);
                return; // NONE
            }

            // Detect Created+Deleted => Moved
            // Detect Created+Created => Moved
            var movesFixed = false;
            // Pairs deletions with creations that a Moved event links. For example, state holds id
            // "a", the file system holds id "b", and an event says Moved(old "a", new "b"). Then
            // "b" leaves the created list, "a" leaves the deleted set, and one move from "a" to
            // "b" is recorded.
            if (stateEntries.Count > 0)
            {
                if (createdEntries.Count > 0)
                {
                    foreach (var movedEvent in sortedEvents.Where(e => e.Type == SyncFileSystemEventType.Moved))
                    {
                        if (options.CancellationToken.IsCancellationRequested) return;
                        if (!stateEntries.TryGetValue(movedEvent.OldEntry.Id, out var deletedEntry))
                        {
                            continue;
                        }

                        var index = createdEntries.FindIndex(e => e.Entry.Id == movedEvent.Entry.Id);
                        if (index < 0)
                        {
                            continue;
                        }

                        createdEntries.RemoveAt(index);
                        stateEntries.Remove(movedEvent.OldEntry.Id);
                        movedEntries.Add(NewStateEvent(movedEvent.Entry, movedEvent.OldEntry));

                        Log(TraceLevel.Warning, "Converted (Deleted,Created) into Moved event:" + movedEvent?.ToString());

                        movesFixed = true;
                    }
                }

                // Runs whenever deletion candidates remain, even when nothing was created. Any id
                // named by a Moved event, old or new, is removed from the deleted set, so a
                // reported move is never also saved as a deletion.
                foreach (var movedEvent in sortedEvents.Where(e => e.Type == SyncFileSystemEventType.Moved))
                {
                    if (movedEvent.OldEntry != null)
                    {
                        stateEntries.Remove(movedEvent.OldEntry.Id);
                    }
                    stateEntries.Remove(movedEvent.Entry.Id);
                }
            }
            if (movesFixed)
            {
                Log(TraceLevel.Verbose, "Phase #2 Created:" + createdEntries.Count + " Moved:" + movedEntries.Count + " Changed:" + changedEntries.Count + " ContentChanged:" + contentChangedEntries.Count + " Deleted:" + stateEntries.Count);
            }

            // Renames composed of Deleted+Created

            var moreDeleted = new List<StateEvent>();
            // Phase 3 re-checks each remaining deletion candidate: first by name among the current
            // file system children, then by path in the state. Ids that turn out not to be deleted
            // are gathered in deletedEntriesToDelete.
            var deletedEntriesToDelete = new List<string>();
            foreach (var kv in stateEntries)
            {
                if (options.CancellationToken.IsCancellationRequested) return;
                // Matching is by name only, ignoring case, across everything the enumeration
                // returned for this call.
                var fileSystemEntry = fileSystemEntries.Values.FirstOrDefault(v => v.Name.EqualsIgnoreCase(kv.Value.Name));
                // Entry has not been really deleted as it still exists on FileSystem
                if (fileSystemEntry != null)
                {
                    deletedEntriesToDelete.Add(kv.Key);
                    // Same name but a new id means the file was replaced by a different entry. The
                    // replacement is expressed as a synthetic Deleted for the old id plus a
                    // synthetic Created for the new id, stamped with DateTime.Now. A
                    // ContentChanged or Changed event is added when the comparers detect a
                    // difference. When the ids match, the entry is only dropped from the
                    // deletions.
                    if (fileSystemEntry.Id != kv.Key)
                    {
                        Log(TraceLevel.Warning, "Remove entry " + kv.Value.Trace() + " from deleted because it's still present in the file system but it's id has changed.");

                        // This entry does not belong to the current state, mark it as deleted
                        // Temporary entries case

                        // Check for file system moving (deleted)
                        var fileSystemMovingState = NewStateEvent(kv.Value);
                        fileSystemMovingState.Event = new SyncFileSystemEvent(SyncFileSystemEventType.Deleted, DateTime.Now, kv.Value, null);
                        moreDeleted.Add(fileSystemMovingState);

                        // Check for file system moving (new id entry)
                        var fileSystemReMovingState = NewStateEvent(fileSystemEntry);
                        fileSystemReMovingState.Event = new SyncFileSystemEvent(SyncFileSystemEventType.Created, DateTime.Now, fileSystemEntry, null);
                        createdEntries.Add(fileSystemReMovingState);

                        if (HasEntryContentChanged(kv.Value, fileSystemEntry))
                        {
                            var contentChangedState = NewStateEvent(fileSystemEntry);
                            contentChangedState.Event = new SyncFileSystemEvent(SyncFileSystemEventType.ContentChanged, DateTime.Now, fileSystemEntry, null);
                            contentChangedEntries.Add(contentChangedState);
                        }
                        else if (HasEntryChanged(kv.Value, fileSystemEntry))
                        {
                            var changedState = NewStateEvent(fileSystemEntry);
                            changedState.Event = new SyncFileSystemEvent(SyncFileSystemEventType.Changed, DateTime.Now, fileSystemEntry, null);
                            changedEntries.Add(changedState);
                        }

                        // remove old local state entry
                        var previousFileSystemState = StateProvider.GetEntry(this, kv.Key);   // should not be null
                        // The old state entry is deleted only when its stored copy still sits
                        // under the parent being updated, so an entry that has moved elsewhere in
                        // the meantime is kept.
                        if (previousFileSystemState != null && previousFileSystemState.ParentId == parentId)
                        {
                            StateProvider.DeleteEntries(this, kv.Key);
                        }
                    }
                    continue;
                }

                // Check for file system moving
                if (GetEntryFilePath(kv.Value) is var stateEntryPath && stateEntryPath != null)
                {
                    var fileSystemMovingEntry = StateProvider.GetEntryByFilePath(this, stateEntryPath);
                    // Entry has been moved
                    if (fileSystemMovingEntry != null && fileSystemMovingEntry.Id != kv.Key)
                    {
                        Log(TraceLevel.Warning, "Remove entry " + kv.Value.Trace() + " from deleted because id has in fact changed.");

                        // Must delete from the list because
                        //  sortedEvents = <empty> <=== Race condition
                        //  stateEntries = { "id", (new path, new id)  <=== new already added by local event (memory therefore source of truth)
                        //  fileSystemEntries = { new id, (new path, new id) <=== retrieved from filesystem
                        // We want to delete entry because else it'll be processed later by the system watcher that will
                        // consider it as an orphan and simulat a file system move with old entry values, not wanted as values
                        // are already up to date.
                        deletedEntriesToDelete.Add(kv.Key);

                        // remove old local state entry
                        StateProvider.DeleteEntries(this, kv.Key);
                    }

                    // A creation in this same diff at the same path, under a different id, takes
                    // over. The old state entry is removed and no Deleted change is emitted, so
                    // the path is not deleted right after being created.
                    var fileSystemEntryWithSameName = GetWithSamePathAndDifferentId(createdEntries, kv.Key, stateEntryPath);
                    if (fileSystemEntryWithSameName != null)
                    {
                        Log(TraceLevel.Warning, "Remove entry " + kv.Value.Trace() + " from deleted because there is at least one other event/entry with the same path and a different id: " + fileSystemEntryWithSameName.Entry.Trace() + ".");

                        // Entry has been deleted/created => conflict
                        // undo operation !!!
                        deletedEntriesToDelete.Add(kv.Key);

                        // remove old local state entry
                        StateProvider.DeleteEntries(this, kv.Key);
                    }
                }
            }
            // Removal is deferred to this loop because the previous loop enumerates stateEntries,
            // and changing the dictionary during that enumeration would throw.
            foreach (var key in deletedEntriesToDelete)
            {
                if (options.CancellationToken.IsCancellationRequested) return;
                stateEntries.Remove(key);
            }
            if (deletedEntriesToDelete.Count > 0)
            {
                Log(TraceLevel.Verbose, "Phase 3 Created:" + createdEntries.Count + " Moved:" + movedEntries.Count + " Changed:" + changedEntries.Count + " ContentChanged:" + contentChangedEntries.Count + " Deleted:" + stateEntries.Count);
            }

            #endregion

            #region Saving
            // Apply information from the event sent by the file system
            //  ex: Moved(old,new) events contains the old entry

            bool gotExtra = false;
            // Saving phase. Each state event that has no raw event yet gets the matching raw event
            // from sortedEvents. Its change then takes the event's time instead of the state
            // event's own time. If several raw events match, the last one wins.
            foreach (var stateEvent in createdEntries.Where(e => e.Event == null))
            {
                if (options.CancellationToken.IsCancellationRequested) return;
                foreach (var createdEvent in sortedEvents.Where(e => e.Type == SyncFileSystemEventType.Created))
                {
                    if (createdEvent.Entry.Id != stateEvent.Entry.Id)
                    {
                        continue;
                    }

                    stateEvent.Event = createdEvent;
                    gotExtra = true;
                }
            }

            gotExtra = false;
            foreach (var stateEvent in movedEntries.Where(e => e.Event == null))
            {
                if (options.CancellationToken.IsCancellationRequested) return;
                foreach (var movedEvent in sortedEvents.Where(e => e.Type == SyncFileSystemEventType.Moved))
                {
                    // A move matches only when both the new id and the old id agree. State events
                    // built from state entries in phase 1 carry the stored entry as OldEntry.
                    // movedEvent.OldEntry is dereferenced here, so every Moved event in the list
                    // is expected to carry one.
                    if (movedEvent.Entry.Id != stateEvent.Entry.Id || movedEvent.OldEntry.Id != stateEvent.OldEntry.Id)
                    {
                        continue;
                    }

                    stateEvent.Event = movedEvent;
                    gotExtra = true;
                }
            }
            if (gotExtra)
            {
                // The ordering comes from StateEvent's own comparison. It runs only when at least
                // one event was attached, since only then can the times have changed.
                movedEntries.Sort();
            }

            gotExtra = false;
            foreach (var stateEvent in changedEntries.Where(e => e.Event == null))
            {
                if (options.CancellationToken.IsCancellationRequested) return;
                foreach (var changedEvent in sortedEvents.Where(e => e.Type == SyncFileSystemEventType.Changed))
                {
                    if (changedEvent.Entry.Id != stateEvent.Entry.Id)
                    {
                        continue;
                    }

                    stateEvent.Event = changedEvent;
                    gotExtra = true;
                }
            }
            if (gotExtra)
            {
                if (options.CancellationToken.IsCancellationRequested) return;
                // Important sort as events need to be more sorted afterwards for better management
                changedEntries.Sort();
            }

            gotExtra = false;
            foreach (var stateEvent in contentChangedEntries.Where(e => e.Event == null))
            {
                if (options.CancellationToken.IsCancellationRequested) return;
                foreach (var contentChangedEvent in sortedEvents.Where(e => e.Type == SyncFileSystemEventType.ContentChanged))
                {
                    if (contentChangedEvent.Entry.Id != stateEvent.Entry.Id)
                    {
                        continue;
                    }

                    stateEvent.Event = contentChangedEvent;
                    gotExtra = true;
                }
            }
            if (gotExtra)
            {
                if (options.CancellationToken.IsCancellationRequested) return;
                contentChangedEntries.Sort();
            }

            // Turn to a list as we need to add extra Deleted state events
            {
                // Deleted state events are built from whatever stayed in stateEntries after the
                // three phases above. A List is used so the synthetic deletions from phase 3 can
                // be appended.
                var deletedEntries = stateEntries.Values.Select(e => NewStateEvent(e)).ToList();

                // Apply information from the event sent by the file system
                //  ex: Deleted event contains the old state

                gotExtra = false;
                foreach (var stateEvent in deletedEntries.Where(e => e.Event == null))
                {
                    if (options.CancellationToken.IsCancellationRequested) return;
                    foreach (var deletedEvent in sortedEvents.Where(e => e.Type == SyncFileSystemEventType.Deleted))
                    {
                        if (deletedEvent.Entry.Id != stateEvent.Entry.Id)
                        {
                            continue;
                        }

                        stateEvent.Event = deletedEvent;
                        gotExtra = true;
                    }
                }

                // The synthetic deletions from phase 3 already carry their own Deleted event.
                // Appending them forces the sort, so they fall in time order among the others.
                if (moreDeleted.Count > 0)
                {
                    deletedEntries.AddRange(moreDeleted);
                    gotExtra = true;
                }

                if (gotExtra)
                {
                    if (options.CancellationToken.IsCancellationRequested) return;
                    // Important sort as events need to be more sorted afterwards for better management
                    deletedEntries.Sort();
                }

                var newDiff = NewStateDiff(createdEntries, movedEntries, changedEntries, contentChangedEntries, deletedEntries);
                if (newDiff == null) throw new InvalidOperationException();
                if (options.CancellationToken.IsCancellationRequested) return;
                // The whole diff is saved in one transaction. Stale temporary files are deleted
                // only after the save returns without throwing.
                TransactedSaveStateDiff(sink, newDiff);
                DeleteStaleTemporaryEntriesAsync(staleTemporaryEntries, options.CancellationToken);
            }
            #endregion
        }

        /// <summary>
        /// Deletes the given temporary entries through the synchronous writer, then through the
        /// asynchronous writer. When the file system implements both interfaces, both loops run.
        /// Cancellation returns from the first loop, which also skips the second, and breaks out of
        /// the second loop. A null sequence does nothing.
        /// </summary>
        protected virtual async Task DeleteStaleTemporaryEntriesAsync(IEnumerable<StateSyncEntry> entries, CancellationToken cancellationToken)
        {
            MultiPointSynchronizer.CheckStateReadOnly();

            if (entries == null) return;
            var options = new SyncDeleteEntryOptions()
            {
                CancellationToken = cancellationToken
            };

            if (FileSystemWrite is ISyncFileSystemWrite write)
            {
                // Each writer loop gets a fresh context from the multipoint synchronizer. A null
                // context is treated as a programming error and throws InvalidOperationException.
                var context = MultiPointSynchronizer.NewContext(this);
                if (context == null) throw new InvalidOperationException();

                foreach (var entry in entries)
                {
                    if (cancellationToken.IsCancellationRequested) return;
                    Log(TraceLevel.Warning, "Deleting state temporary entry " + entry.Trace() + ".");
                    write.DeleteEntry(context, entry, options);
                }
            }
            if (FileSystemWriteAsync is ISyncFileSystemWriteAsync writeAsync)
            {
                var context = MultiPointSynchronizer.NewContext(this);
                if (context == null) throw new InvalidOperationException();
                foreach (var entry in entries)
                {
                    if (cancellationToken.IsCancellationRequested) break;
                    Log(TraceLevel.Warning, "Deleting state temporary entry " + entry.Trace() + ".");
                    // The asynchronous deletion goes through SafeCallAsync with the same context
                    // used for the other calls in this loop.
                    await MultiPointSynchronizer.SafeCallAsync(context, writeAsync.DeleteEntryAsync(context, entry, options)).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Builds an entry's relative path as the state path of its parent joined with the entry's
        /// FileName. For example, parent path "docs" and FileName "a.txt" give "docs/a.txt", with
        /// the platform separator. It returns null when the parent has no known path, and throws
        /// ArgumentException for an entry without a ParentId.
        /// </summary>
        public string GetEntryFilePath(StateSyncEntry entry)
        {
            if (entry == null) throw new ArgumentNullException(nameof(entry));
            if (entry.ParentId == null) throw new ArgumentException(null, nameof(entry));

            var fileName = entry.FileName;
            var parentPath = StateProvider.GetEntryFilePath(this, entry.ParentId);
            if (parentPath == null) return null;
            return Path.Combine(parentPath, fileName);
        }

        public IEnumerable<StateEntry> EnumerateStateEntries(string parentEntryId)
        {
            // Returns each entry the provider lists for parentEntryId, with a path computed only
            // from the entries in that same result set. The dictionary throws if the provider
            // repeats an id.
            var resultDictionary = StateProvider.EnumerateEntries(this, parentEntryId).ToDictionary(e => e.Id);

            // Walks parent ids upward until the file system root, prefixing each FileName. For
            // example, x under root R named "a" and y under x named "b" give y the path "a/b" and
            // x the path "a". Any ancestor missing from the result set yields null, and the root
            // id itself yields an empty string.
            string GetPath(string orphanedId)
            {
                var path = String.Empty;
                while (true)
                {
                    if (FileSystem.RootId == orphanedId) break;

                    if (!resultDictionary.TryGetValue(orphanedId, out var dictionaryEntry))
                        return null; // Orphan

                    path = Path.Combine(dictionaryEntry.FileName, path);
                    orphanedId = dictionaryEntry.ParentId;
                }
                return path;
            }

            foreach (var kv in resultDictionary)
            {
                var path = GetPath(kv.Key);
                yield return new StateEntry(this, kv.Value, path);
            }
        }

        /// <summary>
        /// Finds a state event, other than the given id, whose full path equals path, ignoring
        /// case. A cheap name comparison filters candidates before GetEntryFilePath is called for
        /// each of them. Returns null when there is no match.
        /// </summary>
        private StateEvent GetWithSamePathAndDifferentId(List<StateEvent> list, string id, string path)
        {
            var name = Path.GetFileName(path);
            foreach (var i in list.Where(e => e.Entry.Id != id && e.Entry.Name.EqualsIgnoreCase(name)))
            {
                var itemPath = GetEntryFilePath(i.Entry);
                if (itemPath.EqualsIgnoreCase(path))
                {
                    return i;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the provider's direct lookup when it implements ISyncStateProvider2. Otherwise it
        /// scans the parent's children and returns the first case-insensitive name match. Null
        /// arguments throw.
        /// </summary>
        public StateSyncEntry GetEntryByName(string parentEntryId, string name)
        {
            if (parentEntryId == null) throw new ArgumentNullException(nameof(parentEntryId));
            if (name == null) throw new ArgumentNullException(nameof(name));

            if (StateProvider is ISyncStateProvider2 ext)
                return ext.GetEntryByName(this, parentEntryId, name);
            return StateProvider.EnumerateEntries(this, parentEntryId).FirstOrDefault(e => e.Name.EqualsIgnoreCase(name));
        }

        /// <summary>
        /// Jobs whose event endpoint is this one. The identifier comparison ignores case on the
        /// fallback path.
        /// </summary>
        public IEnumerable<StateSyncJob> EnumerateJobs()
        {
            if (StateProvider is ISyncStateProvider2 ext)
                return ext.EnumerateJobsByEndPoint(this);
            return StateProvider.EnumerateJobs().Where(ep => ep.EventEndPointIdentifier.EqualsIgnoreCase(Identifier));
        }

        /// <summary>
        /// A null or blank filePath returns all changes raised by this endpoint. Otherwise only the
        /// changes at that path, compared without case, are returned.
        /// </summary>
        public IEnumerable<StateSyncChange> EnumerateChanges(string filePath)
        {
            if (StateProvider is ISyncStateProvider2 ext)
                return ext.EnumerateChanges(this, filePath);
            if (string.IsNullOrWhiteSpace(filePath))
                return StateProvider.EnumerateChanges().Where(ep => ep.EventEndPointIdentifier.EqualsIgnoreCase(Identifier));
            return StateProvider.EnumerateChanges().Where(ep => ep.EventEndPointIdentifier.EqualsIgnoreCase(Identifier) && ep.FilePath.EqualsIgnoreCase(filePath));
        }

        /// <summary>
        /// Reports whether a relative path is in sync. A rooted path throws ArgumentException. The
        /// provider's own answer wins when it gives one. A path unknown to the state is not
        /// synchronized. With no jobs it is synchronized. Otherwise it is not synchronized while
        /// any job of this endpoint holds a change with exactly that path; changes to its children
        /// do not count. The empty path maps to the root.
        /// </summary>
        public virtual bool IsSynchronized(string localRelativePath)
        {
            if (localRelativePath == null) throw new ArgumentNullException(nameof(localRelativePath));
            if (Path.IsPathRooted(localRelativePath)) throw new ArgumentException(null, nameof(localRelativePath));

            // FileSystemSynchronizationState provider
            if (FileSystemSynchronizationState?.IsSynchronized(localRelativePath) is bool synchronized)
                return synchronized;

            // Does entry still exist in state ?
            var entryId = GetEntryIdByFilePath(localRelativePath);
            if (entryId == null)
            {
                return false;
            }

            var jobs = EnumerateJobs().ToArray();
            if (jobs.Length == 0)
            {
                return true;
            }

            foreach (var job in jobs)
            {
                var j = new SyncJob(this, job);
                if (j.AllChanges.Any(c => c.Change.FilePath.EqualsIgnoreCase(localRelativePath)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Records a single change outside UpdateState. The entry is not written to state
        /// (saveEntry is false), and no transaction is opened. It returns null when the path cannot
        /// be computed or the file system's events sink rejects the change.
        /// </summary>
        protected internal virtual StateSyncChange AddSyncChange(SyncFileSystemEventType type, StateSyncEntry entry, StateSyncEntry oldEntry = null, SyncFileSystemEvent @event = null, string filePath = null)
        {
            if (entry == null) throw new ArgumentNullException(nameof(entry));
            MultiPointSynchronizer.CheckStateReadOnly();
            var sink = CheckEventSink();
            var stateEvent = NewStateEvent(entry, oldEntry, @event);
            if (stateEvent == null) throw new InvalidOperationException();
            var change = ToChange(type, stateEvent, filePath);
            if (change == null) return null;
            if (!SinkOnChange(sink, change, stateEvent, false))
            {
                return null;
            }
            return change;
        }

        /// <summary>
        /// Builds a sync change from a state event. The event time comes from the raw event when
        /// there is one, otherwise from the state event. The path is computed unless the caller
        /// supplies it. It returns null when the path cannot be computed, which SaveCreated treats
        /// as "parent not saved yet".
        /// </summary>
        protected virtual StateSyncChange ToChange(SyncFileSystemEventType type, StateEvent stateEvent, string filePath = null)
        {
            if (stateEvent == null) throw new ArgumentNullException(nameof(stateEvent));

            var entry = stateEvent.Entry;
            var change = new StateSyncChange();
            if (stateEvent.Event != null)
            {
                change.EventTime = stateEvent.Event.EventTime;
            }
            else
            {
                change.EventTime = stateEvent.EventTime;
            }

            if (filePath == null)
            {
                change.FilePath = GetEntryFilePath(entry);
                if (change.FilePath == null)
                {
                    // Not found: what should we do ?
                    // Could be an intermediary state where the parent hasn't been created yet.

                    // A parent id was lost
                    // Delete entry
                    var lifetime = DateTime.Now - MultiPointSynchronizer.LastJobCreationDate;
                    if (lifetime > Options.OrphanedEntriesMaximumLifetime && !StateProvider.EnumerateJobs().Any())
                    {
                        Log(TraceLevel.Warning, "State event cannot be converted to sync change. Cannot determine file path for entry " + entry.Trace(true) + ". Parent id '" + entry.ParentId + "' was not found. Delta since last job creation: " + lifetime + ". Deleting orphaned entry.");
                        DeleteOrphanedEntry(entry.Id);
                    }
                    else
                    {
                        Log(TraceLevel.Warning, "State event cannot be converted to sync change. Cannot determine file path for entry " + entry.Trace(true) + ". Parent id '" + entry.ParentId + "' was not found. Delta since last job creation: " + lifetime + ".");
                    }
                    return null;
                }
            }
            else
            {
                change.FilePath = filePath;
            }

            change.EntryId = entry.Id;
            change.ParentEntryId = entry.ParentId;
            change.EventType = type;
            change.Attributes = entry.Attributes;
            change.CreationTime = entry.CreationTime;
            change.ContentVersion = entry.ContentVersion;
            change.LastWriteTime = entry.LastWriteTime;
            change.Size = entry.Size;
            return change;
        }

        /// <summary>
        /// Hook called by ToChange for entries whose parent path can no longer be resolved. It
        /// removes the entry from state only, not from the file system.
        /// </summary>
        protected virtual void DeleteOrphanedEntry(string entryId)
        {
            if (entryId == null) throw new ArgumentNullException(nameof(entryId));
            StateProvider.DeleteEntries(this, entryId);
        }

        /// <summary>
        /// One pass over the given creations. Events whose path cannot be computed yet go to
        /// pending. Events rejected by the events sink are dropped without counting. The return
        /// value is the number actually passed to the sink.
        /// </summary>
        private int SaveCreated(ISyncEventsSink sink, IEnumerable<StateEvent> created, List<StateEvent> pending)
        {
            var saved = 0;
            foreach (var stateEvent in created)
            {
                var createdChange = ToChange(SyncFileSystemEventType.Created, stateEvent);
                if (createdChange == null)
                {
                    pending.Add(stateEvent);
                    continue;
                }
                if (!SinkOnChange(sink, createdChange, stateEvent))
                {
                    continue;
                }
                saved++;
            }
            return saved;
        }

        /// <summary>
        /// Step order matters. First the entry is saved to state, so that a child in a later pass
        /// can resolve its parent path. Then the file system sink may reject the change through
        /// OnSavingChange. Only after that does the change reach the event sink, and OnSavedChange
        /// follows. A rejection returns false, but the entry has already been saved.
        /// </summary>
        private bool SinkOnChange(ISyncEventsSink sink, StateSyncChange change, StateEvent @event, bool saveEntry = true)
        {
            if (saveEntry)
            {
                SaveEntry(@event.Entry);
            }

            var context = MultiPointSynchronizer.NewContext(this);
            if (context == null) throw new InvalidOperationException();
            // Both hooks run only when the file system implements
            // ISyncFileSystemSynchronizationEventsSink, and each call goes through SafeCall with a
            // fresh context.
            if (FileSystemSynchronizationEventsSink is ISyncFileSystemSynchronizationEventsSink is true)
            {
                if (!MultiPointSynchronizer.SafeCall(context, () => FileSystemSynchronizationEventsSink.OnSavingChange(change, @event)))
                    return false;
            }

            sink.OnChange(change);

            if (FileSystemSynchronizationEventsSink is ISyncFileSystemSynchronizationEventsSink is true)
            {
                MultiPointSynchronizer.SafeCall(context, () => FileSystemSynchronizationEventsSink.OnSavedChange(change, @event));
            }

            return true;
        }

        /// <summary>
        /// Repeats passes so that parents saved in one pass let their children resolve in the next.
        /// For example, child c listed before its new parent p: pass 1 saves p and leaves c
        /// pending, and pass 2 saves c. The loop stops once nothing is pending, or when a pass
        /// leaves every pending event unsaved.
        /// </summary>
        private void SaveCreated(ISyncEventsSink sink, IReadOnlyList<StateEvent> createdEntries)
        {
            var pending = createdEntries;
            var count = createdEntries.Count;
            if (count > 0)
            {
                while (true)
                {
                    var list = new List<StateEvent>();
                    var saved = SaveCreated(sink, pending, list);
                    if (list.Count == 0)
                    {
                        // ALL SAVED
                        break;
                    }
                    // list == pending
                    if (saved == 0 && list.Count == count)
                    {
                        // NONE SAVED
                        // PEERS ERROR
                        foreach (var stateEvent in list)
                        {
                            Log(TraceLevel.Warning, "Cannot create entry " + stateEvent.Entry.Trace() + " because its parent path cannot be computed. Check the parent's Id. Its parent may have been deleted or it may be the child of a discarded parent (duplicate names, etc.). Operation will be retried anyway.");
                            var newEvent = new SyncFileSystemEventArgs(SyncFileSystemEventType.Created, DateTime.Now, stateEvent.Entry, null);
                            MultiPointSynchronizer.RunWhenIdle(() => AddFileSystemEvent(newEvent), "AddFileSystemEvent\u25bACreated\u25ba" + Identifier + "\u25ba" + stateEvent.Entry.Id);
                        }
                        break;
                    }
                    pending = list;
                    count = list.Count;
                    // recursion
                }
            }
        }

        /// <summary>
        /// An identity move has the same id and parent, and a name that differs at most in case.
        /// SaveStateDiff only logs it and keeps going.
        /// </summary>
        internal static bool IsInvalidMove(StateSyncEntry entry, StateSyncEntry oldEntry)
            => entry.Id == oldEntry.Id && entry.ParentId == oldEntry.ParentId && entry.Name.EqualsIgnoreCase(oldEntry.Name);

        /// <summary>
        /// Wraps one diff in a provider transaction named by a fresh GUID in "N" format. Any
        /// exception rolls the transaction back and is rethrown. A null or empty diff returns
        /// before a transaction is opened.
        /// </summary>
        protected virtual void TransactedSaveStateDiff(ISyncEventsSink sink, StateDiff diff)
        {
            if (sink == null) throw new ArgumentNullException(nameof(sink));
            if (diff == null || diff.IsEmpty) return;

            // Transactions are very important because of perf
            var txName = Guid.NewGuid().ToString("N");
            StateProvider.BeginTransaction(txName);

            try
            {
                SaveStateDiff(sink, diff);
                StateProvider.CommitTransaction(txName);
            }
            catch
            {
                StateProvider.RollbackTransaction(txName);
                throw;
            }
        }

        /// <summary>
        /// Saves the diff in this order: creations, moves, changes, content changes, retried
        /// creations, deletions. Creations come first so that moves and changes into new folders
        /// can resolve their parent paths. Moves, changes and content changes whose paths cannot be
        /// resolved are retried as creations.
        /// </summary>
        protected virtual void SaveStateDiff(ISyncEventsSink sink, StateDiff diff)
        {
            if (sink == null) throw new ArgumentNullException(nameof(sink));
            if (diff == null || diff.IsEmpty) return;

            MultiPointSynchronizer.CheckStateReadOnly();

            SaveCreated(sink, diff.CreatedEntries);

            // Moved
            var pendingEvents = new List<StateEvent>();
            foreach (var stateEvent in diff.MovedEntries)
            {
                if (IsInvalidMove(stateEvent.Entry, stateEvent.OldEntry))
                {
                    // This is not normal, this should not happen, but we never know as we rely on many factors
                    Log(TraceLevel.Warning, "Cannot move old entry " + stateEvent.OldEntry.Trace() + " to new entry " + stateEvent.Entry.Trace() + " because they are equivalent.");
                }

                var movedChange = new StateSyncChange();
                if (stateEvent.Event != null)
                {
                    movedChange.EventTime = stateEvent.Event.EventTime;
                }
                else
                {
                    movedChange.EventTime = stateEvent.EventTime;
                }

                // The old path uses the old parent's stored path and the old FileName, falling
                // back to the new FileName when the old entry has none.
                var oldParentFilePath = StateProvider.GetEntryFilePath(this, stateEvent.OldEntry.ParentId);
                if (oldParentFilePath == null)
                {
                    Log(TraceLevel.Warning, "Cannot move to entry's parent because its old entry's parent id '" + stateEvent.OldEntry.ParentId + "' was not found. Trying to create new entry " + stateEvent.Entry.Trace() + ".");
                    pendingEvents.Add(stateEvent);
                    continue;
                }
                movedChange.OldFilePath = Path.Combine(oldParentFilePath, stateEvent.OldEntry.FileName ?? stateEvent.Entry.FileName);

                var parentFilePath = StateProvider.GetEntryFilePath(this, stateEvent.Entry.ParentId);
                if (parentFilePath == null)
                {
                    Log(TraceLevel.Warning, "Cannot move to entry's parent because its id '" + stateEvent.Entry.ParentId + "' was not found. Trying to create new entry " + stateEvent.Entry.Trace() + ".");
                    pendingEvents.Add(stateEvent); // will retry
                    continue;
                }

                movedChange.EntryId = stateEvent.Entry.Id;
                movedChange.ParentEntryId = stateEvent.Entry.ParentId;
                movedChange.FilePath = Path.Combine(parentFilePath, stateEvent.Entry.FileName);
                movedChange.EventType = SyncFileSystemEventType.Moved;
                movedChange.Attributes = stateEvent.Entry.Attributes;
                movedChange.CreationTime = stateEvent.Entry.CreationTime;
                movedChange.ContentVersion = stateEvent.Entry.ContentVersion;
                movedChange.LastWriteTime = stateEvent.Entry.LastWriteTime;
                movedChange.Size = stateEvent.Entry.Size;

                // Paths are compared ignoring case. For example, "docs/a.txt" renamed to
                // "docs/A.txt" is skipped, so a case-only rename produces no Moved change.
                if (movedChange.FilePath.EqualsIgnoreCase(movedChange.OldFilePath))
                {
                    //In some cases (file system without stable entry identity), we can fall in this case
                    //  which is a move where old name == new name.
                    // This is annoying because it triggers an almost identity move.
                    // Ignore it.
                    Log(TraceLevel.Verbose, "Skipping identity move for change " + movedChange.Trace(true) + ".");
                    continue;
                }

                // The moved entry is saved to state by SinkOnChange, so its new parent and name
                // take effect there.
                SinkOnChange(sink, movedChange, stateEvent);
            }

            // Changed
            foreach (var stateEvent in diff.ChangedEntries)
            {
                var changedChange = ToChange(SyncFileSystemEventType.Changed, stateEvent);
                if (changedChange == null)
                {
                    // Change events whose path cannot be computed join pendingEvents and are
                    // offered again as creations after all moves and changes are processed.
                    Log(TraceLevel.Warning, "Cannot change entry " + stateEvent.Entry.Trace() + " because it was not found. Trying to create.");
                    pendingEvents.Add(stateEvent);
                    continue;
                }
                SinkOnChange(sink, changedChange, stateEvent);
            }

            // ContentChanged
            foreach (var stateEvent in diff.ContentChangedEntries)
            {
                var changedChange = ToChange(SyncFileSystemEventType.ContentChanged, stateEvent);
                if (changedChange == null)
                {
                    Log(TraceLevel.Warning, "Cannot content change entry " + stateEvent.Entry.Trace() + " because it was not found. Trying to create.");
                    pendingEvents.Add(stateEvent);
                    continue;
                }
                SinkOnChange(sink, changedChange, stateEvent);
            }

            // Created
            SaveCreated(sink, pendingEvents);

            // Deleted
            foreach (var stateEvent in diff.DeletedEntries)
            {
                var deletedChange = new StateSyncChange();
                if (stateEvent.Event != null)
                {
                    deletedChange.EventTime = stateEvent.Event.EventTime;
                }
                else
                {
                    deletedChange.EventTime = stateEvent.EventTime;
                }

                deletedChange.EntryId = stateEvent.Entry.Id;
                deletedChange.ParentEntryId = stateEvent.Entry.ParentId;
                deletedChange.EventType = SyncFileSystemEventType.Deleted;

                // The deletion path is looked up by id first, then rebuilt from the parent path
                // and FileName. If both fail, the deletion is dropped. The entry is not saved,
                // because it no longer exists.
                deletedChange.FilePath = StateProvider.GetEntryFilePath(this, stateEvent.Entry.Id);
                if (deletedChange.FilePath == null)
                {
                    // Try by parent id + name
                    if (stateEvent.Entry.ParentId != null)
                    {
                        var parentPath = StateProvider.GetEntryFilePath(this, stateEvent.Entry.ParentId);
                        if (parentPath != null)
                        {
                            deletedChange.FilePath = Path.Combine(parentPath, stateEvent.Entry.FileName);
                        }
                    }
                }
                if (deletedChange.FilePath == null)
                {

                    // Deleted event and entry does not exist anymore
                    // drop it.
                    Log(TraceLevel.Warning, "Cannot delete entry " + stateEvent.Entry.Trace() + " because it was not found.");
                    continue;
                }

                SinkOnChange(sink, deletedChange, stateEvent, false);
            }
        }

        /// <summary>
        /// Enumerates file system entries from a given point.
        /// </summary>
        /// <param name="parentId">The parent identifier to use to enumerate its children.</param>
        /// <returns>A list of entries.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="parentId"/> is <c>null</c>.</exception>
        /// <exception cref="SynchronizationException">File system is not readable.</exception>
        protected virtual IReadOnlyList<StateSyncEntry> EnumerateChildEntries(string parentId, SyncEnumerateEntriesOptions options)
        {
            if (parentId == null) throw new ArgumentNullException(nameof(parentId));
            if (FileSystemRead == null) throw new SynchronizationException("SYN0021: Endpoint " + this + " is not readable.");

            var context = MultiPointSynchronizer.NewContext(this);
            if (context == null) throw new InvalidOperationException();

            // When the provider doesn't advertise AllChildrenEnumeration, all children are enumerated recursively here.
            if (options != null && options.Level == EnumerationLevel.AllChildren)
            {
                if (!MultiPointSynchronizer.SafeCall(context, () => FileSystem.HasCapability(SyncFileSystemCapability.AllChildrenEnumeration)))
                    return EnumerateAllChildren(context, parentId).ToList();
            }

            return EnumerateFileSystemEntries(context, parentId, options).ToList();
        }

        /// <summary>
        /// Yields one folder's direct children, then recurses folder by folder, in the order the
        /// folders appeared. Null entries are skipped. When ChecksEntryIdsUnicity is on, a set
        /// local to each call compares the number of distinct ids with the number yielded, so a
        /// repeated id within one folder listing throws SYN0010.
        /// </summary>
        private IEnumerable<StateSyncEntry> EnumerateAllChildren(SyncContext context, string parentId)
        {
            var folders = new List<StateSyncEntry>();
            var count = 0;
            var hash = ChecksEntryIdsUnicity ? new HashSet<string>() : null;
            foreach (var entry in EnumerateFileSystemEntries(context, parentId, null))
            {
                if (entry == null) continue;
                yield return entry;
                count++;
                if (entry.IsDirectory)
                {
                    folders.Add(entry);
                }

                if (hash != null)
                {
                    hash.Add(entry.Id);
                    if (hash.Count != count) throw new SynchronizationException("SYN0010: EndPoint '" + Identifier + "' EnumerateEntries implementation has returned more than once the same identifier '" + entry.Id + "'.");
                }
            }

            foreach (var folder in folders)
            {
                foreach (var entry in EnumerateAllChildren(context, folder.Id))
                {
                    yield return entry;
                }
            }
        }

        /// <summary>
        /// The parent is passed as a bare StateSyncEntry carrying only its Id, and the provider
        /// call goes through SafeCall with the given context.
        /// </summary>
        private IEnumerable<StateSyncEntry> EnumerateFileSystemEntries(SyncContext context, string parentId, SyncEnumerateEntriesOptions options, [CallerMemberName] string methodName = null)
        {
            Log(TraceLevel.Verbose, "Calling " + FileSystemRead.GetType().FullName + ".EnumerateEntries parentId:'" + parentId + "' level: " + options?.Level + ".");
            return MultiPointSynchronizer.SafeCall(context, () => FileSystemRead.EnumerateEntries(context, new StateSyncEntry { Id = parentId }, options));
        }

        #region ISyncContext File System Events Source

        /// <summary>
        /// Processes a file system event.
        /// </summary>
        /// <param name="event">The event to process.</param>
        /// <returns><c>true</c> if <paramref name="event"/> has been added to the queue otherwise <c>false</c>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="event"/> is <c>null</c>.</exception>
        protected virtual bool ProcessFileSystemEvent(SyncFileSystemEvent @event)
        {
            if (@event == null) throw new ArgumentNullException(nameof(@event));
            if (MultiPointSynchronizer.ContentMover.IsTemporaryFile(@event.Entry.FileName)) return false;
            if (@event.OldEntry != null && MultiPointSynchronizer.ContentMover.IsTemporaryFile(@event.OldEntry.FileName)) return false;
            return true;
        }

        /// <summary>
        /// Timer callback. Every exception is caught and logged, because an exception escaping a
        /// System.Threading.Timer callback would be unhandled on a thread-pool thread.
        /// </summary>
        private void SendEvents(object state)
        {
            try
            {
                SendEvents();
            }
            catch (Exception e)
            {
                Log(TraceLevel.Warning, "Error sending events. Error:" + e, nameof(SendEvents));
            }
        }

        protected virtual void SendEvents() => SendEvents(CancellationToken.None);

        protected virtual void SendEvents(CancellationToken cancellationToken)
        {
            // The buffered events are sorted by SyncFileSystemEvent's own ordering, and the same
            // sorted list is passed to every UpdateState call below.
            var list = _events.ToList(true);
            list.Sort();

            var reparents = new Dictionary<string, HashSet<string>>();
            var parentIdsTemp = new HashSet<string>();
            foreach (var e in list)
            {
                if (cancellationToken.IsCancellationRequested) return;
                // An event without a parent id is usable only as a deletion. Its parent is then
                // taken from the stored entry, skipping the root and parentless entries. Any other
                // type is logged and ignored.
                if (e.Entry.ParentId == null)
                {
                    if (e.Type != SyncFileSystemEventType.Deleted)
                    {
                        Log(TraceLevel.Warning, "Event " + e + " entry has no parentId. It cannot be used as a valid Deleted file system event.");
                    }
                    else
                    {
                        // Get parent id from local state
                        var dummy = StateProvider.GetEntry(this, e.Entry.Id);
                        if (dummy == null)
                        {
                            Log(TraceLevel.Warning, "Event " + e + " entry has no parentId and was not found in local state. It cannot be used as a valid Deleted file system event.");
                        }
                        else if (dummy.Id != FileSystem.RootId && dummy.ParentId != null)
                        {
                            parentIdsTemp.Add(dummy.ParentId);
                        }
                    }
                    continue;
                }
                // Maps each event entry to its reported parent, and a later event for the same id
                // replaces the earlier one. ParentIdComparer then extends each set with ancestors
                // found in state.
                reparents[e.Entry.Id] = new HashSet<string>(new[] { e.Entry.ParentId });
                if (e.Entry.Id != FileSystem.RootId)
                {
                    parentIdsTemp.Add(e.Entry.ParentId);
                }
            }

            var parentIds = parentIdsTemp.ToList();
            // Orders the parent ids so that ancestors are updated before descendants. For example,
            // events for folder F under root R and for file x under F give the parent ids {R, F}.
            // Since R is in F's set, Compare(F, R) returns 1 and R is updated first.
            parentIds.Sort(new ParentIdComparer(this, reparents));

            var options = new SyncEnumerateEntriesOptions
            {
                CancellationToken = cancellationToken
            };

            foreach (var parentId in parentIds)
            {
                UpdateState(parentId, list, options);
            }
        }

        /// <summary>
        /// Comparer that precomputes, for each event entry id, the set of its known ancestors.
        /// Ancestors are chained only through ids that are themselves keys of the map.
        /// </summary>
        private class ParentIdComparer : IComparer<string>
        {
            private readonly EndPointSynchronizer _synchronizer;
            private readonly Dictionary<string, HashSet<string>> _parents;
            private readonly HashSet<string> _done = new HashSet<string>();

            public ParentIdComparer(EndPointSynchronizer synchronizer, Dictionary<string, HashSet<string>> parents)
            {
                _synchronizer = synchronizer;
                _parents = parents;
                foreach (var parentId in parents.Keys)
                {
                    FillParents(parentId);
                }
            }

            /// <summary>
            /// Marks the id as done before recursing, so cycles and repeat visits end. It adds the
            /// stored parent, completes the parent's set first, then copies that set in. The walk
            /// stops at the root, at an id that is not a key, or at an entry unknown to state.
            /// </summary>
            private void FillParents(string id)
            {
                if (_done.Contains(id)) return;

                _done.Add(id);

                if (id == _synchronizer.FileSystem.RootId) return;

                if (!_parents.TryGetValue(id, out var idSet)) return;

                var thisEntry = _synchronizer.StateProvider.GetEntry(_synchronizer, id);
                if (thisEntry == null || thisEntry.ParentId == null) return;

                idSet.Add(thisEntry.ParentId);

                FillParents(thisEntry.ParentId);

                if (_parents.TryGetValue(thisEntry.ParentId, out var parentIdSet))
                {
                    foreach (var parentParentId in parentIdSet)
                    {
                        idSet.Add(parentParentId);
                    }
                }
            }

            /// <summary>
            /// Returns 1 when id2 is a known ancestor of id1 and -1 in the reverse case, so
            /// ancestors sort first. Unrelated ids compare as equal.
            /// </summary>
            public int Compare(string id1, string id2)
            {
                if (id1 == id2) return 0;

                if (_parents.TryGetValue(id1, out HashSet<string> parents) && parents.Contains(id2)) return 1;

                if (_parents.TryGetValue(id2, out parents) && parents.Contains(id1)) return -1;

                return 0;
            }
        }

        /// <summary>
        /// Public way to inject events into the same pipeline as real file system events, as
        /// SaveCreated does when it retries creations.
        /// </summary>
        public void AddFileSystemEvent(SyncFileSystemEventArgs eventArgs) => OnFileSystemEvent(eventArgs);

        /// <summary>
        /// Drops events while ProcessEvents is false or the state is read-only. Otherwise it
        /// buffers the whole batch and re-arms the timer with no period. For example, with a 500 ms
        /// timeout and batches at 0, 300 and 600 ms, one flush happens at about 1100 ms. Only the
        /// first event of a batch is logged, so an empty Events list would throw on the [0] access.
        /// </summary>
        protected virtual void OnFileSystemEvent(SyncFileSystemEventArgs eventArgs)
        {
            if (eventArgs == null) throw new ArgumentNullException(nameof(eventArgs));
            if (!ProcessEvents) return;
            if (MultiPointSynchronizer.IsStateReadOnly) return;

            _events?.AddRange(eventArgs.Events);
            Log(TraceLevel.Verbose, eventArgs.Events[0]);

            try
            {
                // Change throws ObjectDisposedException when Dispose has already released the
                // timer, which is caught here.
                _eventsTimer?.Change(EventsGroupingTimeout, Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
                // Race condition, state will be reloaded by another mechanism
            }
        }

        /// <summary>
        /// A change needs file bytes moved only when it is a Created or ContentChanged change for a
        /// file and the file system does not provide content on demand. Directories are never
        /// content changes.
        /// </summary>
        protected internal virtual bool IsContentChange(StateSyncChange change)
        {
            if (change == null) throw new ArgumentNullException(nameof(change));

            if (FileSystem.HasCapability(SyncFileSystemCapability.OnDemandContent)) return false;
            if (change.IsDirectory) return false;

            return change.EventType == SyncFileSystemEventType.ContentChanged || change.EventType == SyncFileSystemEventType.Created;
        }

        /// <summary>
        /// Compares a file system entry vs a state entry to check if 
        /// the values of the state entry are different than those of the file system entry.
        /// This method is invoked after it has been detected that the state entry and the
        /// file system entry share the same id.
        /// This method does not compare content (stream) of entries. Only system properties, not content.
        /// </summary>
        /// <param name="stateEntry">The state entry.</param>
        /// <param name="fileSystemEntry">The file system entry.</param>
        /// <returns><c>true</c> if entries have been moved; otherwise <c>false</c>.</returns>
        public virtual bool HasEntryMoved(StateSyncEntry stateEntry, StateSyncEntry fileSystemEntry) => _comparer.HasEntryMoved(stateEntry, fileSystemEntry);

        /// <summary>
        /// Default rule: the entry moved when its name changed, ignoring case, or its parent id
        /// changed. A case-only rename is therefore not a move.
        /// </summary>
        bool ISyncEntryComparer.HasEntryMoved(StateSyncEntry stateEntry, StateSyncEntry fileSystemEntry)
        {
            if (stateEntry == null) throw new ArgumentNullException(nameof(stateEntry));
            if (fileSystemEntry == null) throw new ArgumentNullException(nameof(fileSystemEntry));

            if (stateEntry == fileSystemEntry) return false; // Same reference

            var moved = !stateEntry.Name.EqualsIgnoreCase(fileSystemEntry.Name) || stateEntry.ParentId != fileSystemEntry.ParentId;
            return moved;
        }

        /// <summary>
        /// Compares a file system entry vs a state entry to check if 
        /// the values of the state entry are different than those of the file system entry.
        /// This method is invoked after it has been detected that the state entry and the
        /// file system entry share the same id.
        /// This method should neither compare content (stream) of entries but only system properties.
        /// </summary>
        /// <param name="stateEntry">The state entry.</param>
        /// <param name="fileSystemEntry">The file system entry.</param>
        /// <returns><c>true</c> if entries have changed; otherwise <c>false</c>.</returns>
        public virtual bool HasEntryChanged(StateSyncEntry stateEntry, StateSyncEntry fileSystemEntry) => _comparer.HasEntryChanged(stateEntry, fileSystemEntry);

        /// <summary>
        /// Default rule: a normalized LastWriteTime difference or an attribute difference counts as
        /// a change. In UpdateState it runs only after the content check, so for files it mostly
        /// catches attribute-only differences.
        /// </summary>
        bool ISyncEntryComparer.HasEntryChanged(StateSyncEntry stateEntry, StateSyncEntry fileSystemEntry)
        {
            if (stateEntry == null) throw new ArgumentNullException(nameof(stateEntry));
            if (fileSystemEntry == null) throw new ArgumentNullException(nameof(fileSystemEntry));

            if (stateEntry == fileSystemEntry) return false; // Same reference

            if (MultiPointSynchronizer.NormalizeDateTime(stateEntry.LastWriteTime) != MultiPointSynchronizer.NormalizeDateTime(fileSystemEntry.LastWriteTime))
            {
                Log(TraceLevel.Verbose, "LastWriteTime difference state entry " + stateEntry.Trace(true) + " fs entry " + fileSystemEntry.Trace(true) + ".");
                return true;
            }

            if (stateEntry.Attributes != fileSystemEntry.Attributes)
            {
                Log(TraceLevel.Verbose, "Attributes difference state entry " + stateEntry.Trace(true) + " fs entry " + fileSystemEntry.Trace(true) + ".");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares a file system entry vs a state entry to check if 
        /// the content of the state entry has changed compared to those of the file system entry.
        /// This method is invoked after it has been detected that the state entry and the
        /// file system entry share the same id.
        /// This method do not rely on the Md5 property equality if both has one, which does not mean anything regarding
        /// the content of the item (i.e. it may change from time to time). It comparies first by size to make sure it is different.
        /// </summary>
        /// <param name="stateEntry">The state entry.</param>
        /// <param name="fileSystemEntry">The file system entry.</param>
        /// <returns><c>true</c> if entries content have changed; otherwise <c>false</c>.</returns>
        public virtual bool HasEntryContentChanged(StateSyncEntry stateEntry, StateSyncEntry fileSystemEntry) => _comparer.HasEntryContentChanged(stateEntry, fileSystemEntry);

        /// <summary>
        /// Default rule: directories never have content changes. For files, the checks run in
        /// order: size, normalized LastWriteTime, ContentVersion. The first difference found
        /// returns true.
        /// </summary>
        bool ISyncEntryComparer.HasEntryContentChanged(StateSyncEntry stateEntry, StateSyncEntry fileSystemEntry)
        {
            if (stateEntry == null) throw new ArgumentNullException(nameof(stateEntry));
            if (fileSystemEntry == null) throw new ArgumentNullException(nameof(fileSystemEntry));

            if (stateEntry == fileSystemEntry) return false; // Same reference

            if (stateEntry.IsDirectory || fileSystemEntry.IsDirectory) return false;

            // Do not use Md5 property equality if both has one as it does not mean anything regarding the content of the item (i.e. it may change from time to time)

            // SIZE must be checked, else the content may be considered as the same whereas this is not really the case (small change of content)
            if (stateEntry.Size != fileSystemEntry.Size)
            {
                Log(TraceLevel.Verbose, "Size difference state entry " + stateEntry.Trace(true) + " fs entry " + fileSystemEntry.Trace(true) + ".");
                return true;
            }

            if (MultiPointSynchronizer.NormalizeDateTime(stateEntry.LastWriteTime) != MultiPointSynchronizer.NormalizeDateTime(fileSystemEntry.LastWriteTime))
            {
                Log(TraceLevel.Verbose, "LastWriteTime difference state entry " + stateEntry.Trace(true) + " fs entry " + fileSystemEntry.Trace(true) + ".");
                return true;
            }

            if (stateEntry.ContentVersion != fileSystemEntry.ContentVersion)
            {
                Log(TraceLevel.Verbose, "ContentVersion difference state entry " + stateEntry.Trace(true) + " fs entry " + fileSystemEntry.Trace(true) + ".");
                return true;
            }

            return false;
        }

        #endregion

        #region Job Processing

        /// <summary>
        /// Returns the sink set by the owning synchronizer. Without one, it throws SYN0001 or, when
        /// throwOnError is false, returns null.
        /// </summary>
        protected ISyncEventsSink CheckEventSink(bool throwOnError = true)
        {
            if (_eventSink is ISyncEventsSink sink)
                return sink;

            if (throwOnError)
                throw new SynchronizationException("SYN0001: EndPoint '" + Identifier + "' is disconnected from MultiPointSynchronizer.");
            return null;
        }

        /// <summary>
        /// Runs one job according to the content mover's state. Jobs with more errors than the
        /// maximum are deleted, and so are jobs without changes. While content is moving, only the
        /// error counters are reset. While waiting for parents, only non-content creations run.
        /// When done, all changes run. Retry results add one error per run. Failure results delete
        /// just that change.
        /// </summary>
        protected internal virtual async Task RunJobAsync(SyncJob job, CancellationToken cancellationToken)
        {
            if (job == null) throw new ArgumentNullException(nameof(job));

            MultiPointSynchronizer.CheckStateReadOnly();

            if (JobMaximumErrorCount > 0)
            {
                // The comparison is strict: with a maximum of 5, a job is deleted once its count
                // reaches 6.
                if (job.State.ErrorCount > JobMaximumErrorCount)
                {
                    Log(TraceLevel.Warning, "Job " + job.Trace() + " has too many errors:" + job.State.ErrorCount + " max:" + JobMaximumErrorCount + ". Deleting.");
                    DeleteJob(job);
                    return;
                }
            }

            // No change, useless job
            if (job.AllChangesCount == 0)
            {
                Log(TraceLevel.Verbose, "Job " + job.Trace() + " has no changes. Deleting.");
                DeleteJob(job);
                return;
            }

            var movingState = MultiPointSynchronizer.ContentMover.GetJobState(job);
            if (movingState == SyncJobMovingState.ContentMoving)
            {
                Log(TraceLevel.Verbose, "Job " + job.Trace() + " is ContentMoving.");

                // Reset error 
                bool changed = false;
                // Waiting for content is not a failure, so the counters are cleared. The job is
                // saved and announced only when something actually changed.
                if (job.State.ErrorCount != 0)
                {
                    job.State.ErrorCount = 0;
                    changed = true;
                }
                if (job.State.LastErrorTime != DateTime.MinValue)
                {
                    job.State.LastErrorTime = DateTime.MinValue;
                    changed = true;
                }

                if (changed)
                {
                    Log(TraceLevel.Verbose, "Job " + job.Trace() + " resetting error.");
                    StateProvider.SaveJob(job.State);
                    MultiPointSynchronizer.OnJobChanged(new SyncJobChangedEventArgs(SyncJobChangedEventType.StateChanged, job));
                }
                return;
            }

            if (movingState == SyncJobMovingState.WaitingForParents)
            {
                // Parents first
                // Creates should not fail by default except specific cases like missing parent (but still should not fail),
                // thus there is no error management for creates as there is for updates ahead
                Log(TraceLevel.Verbose, "Job " + job.Trace() + " is WaitingForParents. Applying creations only.");
                var unapplied = 0;
                // Only creations that move no bytes run here, such as folders, or every creation
                // when content is on demand. They run in event-time order, so parent folders
                // created earlier are applied first.
                foreach (var jobChange in job.AllChanges.Where(c => c.Change.EventType == SyncFileSystemEventType.Created && !IsContentChange(c.Change)).OrderBy(c => c.Change.EventTime))
                {
                    if (cancellationToken.IsCancellationRequested) return;
                    var status = await ApplyChangeAsync(jobChange, cancellationToken).ConfigureAwait(false);
                    if (status == ApplyChangeStatus.Retry)
                    {
                        unapplied++;
                    }
                    else if (status == ApplyChangeStatus.Failure)
                    {
                        Log(TraceLevel.Warning, "Deleting job change " + jobChange.Trace() + " because of failure.");
                        StateProvider.DeleteJobChanges(jobChange.State.JobId, jobChange.State.ChangeId);
                    }
                }
                if (unapplied > 0)
                {
                    job.State.ErrorCount++;
                    job.State.LastErrorTime = DateTime.Now;
                    StateProvider.SaveJob(job.State);
                    MultiPointSynchronizer.OnJobChanged(new SyncJobChangedEventArgs(SyncJobChangedEventType.StateChanged, job));
                    Log(TraceLevel.Warning, "Job " + job.Trace() + " has " + unapplied + " unapplied creation change(s). Cumulated error count:" + job.State.ErrorCount + ". Maximum error count:" + JobMaximumErrorCount + ".");
                }
                return;
            }

            if (movingState == SyncJobMovingState.Done)
            {
                var unapplied = 0;
                // List of deleted paths
                var deletedPaths = new HashSet<PathSegmentList>();
                foreach (var jobChange in job.AllChanges.OrderBy(c => c.Change.EventTime))
                {
                    if (cancellationToken.IsCancellationRequested) return;

                    // Check if job child has already been computed
                    if (jobChange.Change.EventType == SyncFileSystemEventType.Deleted)
                    {
                        var found = false;
                        foreach (var parent in jobChange.Change.FilePathSegments.ThisAndParents)
                        {
                            if (deletedPaths.Contains(parent))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            Log(TraceLevel.Warning, "A parent path of '" + jobChange.Change.FilePath + "' has already been deleted for change " + jobChange.Trace() + ". Deleting change.");
                            StateProvider.DeleteJobChanges(jobChange.State.JobId, jobChange.State.ChangeId);
                            continue;
                        }
                    }

                    var status = await ApplyChangeAsync(jobChange, cancellationToken).ConfigureAwait(false);
                    if (status == ApplyChangeStatus.Retry)
                    {
                        unapplied++;
                    }
                    else if (status == ApplyChangeStatus.Failure)
                    {
                        Log(TraceLevel.Warning, "Deleting job change " + jobChange.Trace() + " because of failure.");
                        StateProvider.DeleteJobChanges(jobChange.State.JobId, jobChange.State.ChangeId);
                    }
                    else if (jobChange.Change.EventType == SyncFileSystemEventType.Deleted)
                    {
                        // Only successful deletions are recorded, so a deletion that is retried
                        // does not suppress its children.
                        deletedPaths.Add(jobChange.Change.FilePathSegments);
                    }
                }
                // The job is deleted only when no change asked for a retry. Otherwise one error is
                // added for the whole run, however many changes were retried.
                if (unapplied == 0)
                {
                    DeleteJob(job);
                }
                else
                {
                    job.State.ErrorCount++;
                    job.State.LastErrorTime = DateTime.Now;
                    StateProvider.SaveJob(job.State);
                    MultiPointSynchronizer.OnJobChanged(new SyncJobChangedEventArgs(SyncJobChangedEventType.StateChanged, job));
                    Log(TraceLevel.Warning, "Job " + job.Trace() + " has " + unapplied + " unapplied change(s). Cumulated error count:" + job.State.ErrorCount + ". Maximum error count:" + JobMaximumErrorCount + ".");
                }
            }
        }

        /// <summary>
        /// Raises a cancelable Deleting notification first. After the last job of any endpoint is
        /// gone, it clears every pending download with its temporary files and removes Started
        /// changes, since nothing could consume them anymore. Deleted is raised at the end.
        /// </summary>
        protected virtual void DeleteJob(SyncJob job)
        {
            if (job == null) throw new ArgumentNullException(nameof(job));
            MultiPointSynchronizer.CheckStateReadOnly();

            var sjceaDeleting = new SyncJobChangedEventArgs(SyncJobChangedEventType.Deleting, job);
            MultiPointSynchronizer.OnJobChanged(sjceaDeleting);
            if (sjceaDeleting.Cancel)
            {
                Log(TraceLevel.Verbose, "Job " + job.Trace() + " deletion has been cancelled.");
                return;
            }

            StateProvider.DeleteJobs(job.Id);
            if (!StateProvider.EnumerateJobs().Any())
            {
                // Check for orphaned temps and sources that will never be able to be consumed after this point in time
                // as all was uploaded or signaled as ready to receive uploads.
                foreach (var download in StateProvider.EnumerateDownloads().ToArray())
                {
                    StateProvider.DeleteDownloads(download.ChangeId);
                    var change = StateProvider.GetChange(download.ChangeId);
                    var context = MultiPointSynchronizer.NewContext(this);
                    if (context == null) throw new InvalidOperationException();
                    MultiPointSynchronizer.ContentMover.ClearTemporaryFiles(context, change);
                }
                StateProvider.DeleteChanges(0, ChangeStatus.Started);
            }

            MultiPointSynchronizer.OnJobChanged(new SyncJobChangedEventArgs(SyncJobChangedEventType.Deleted, job));
        }

        /// <summary>
        /// The empty path stands for the root, which is how a top-level path resolves. For example,
        /// Path.GetDirectoryName("a.txt") gives "", and that maps to RootId.
        /// </summary>
        private string GetEntryIdByFilePath(string filePath)
        {
            if (filePath.Length == 0) return FileSystem.RootId;
            return StateProvider.GetEntryByFilePath(this, filePath)?.Id;
        }

        /// <summary>
        /// Builds a new entry with no Id from the change, resolving its parent from the change's
        /// directory. For example, "docs/a.txt" looks up "docs" and "a.txt" maps to the root. An
        /// unknown parent returns Retry. The file system is expected to assign the Id during the
        /// update.
        /// </summary>
        protected virtual Task<ApplyChangeStatus> ApplyCreatedChangeAsync(SyncJobChange jobChange, CancellationToken cancellationToken)
        {
            if (jobChange == null) throw new ArgumentNullException(nameof(jobChange));
            if (jobChange.Change == null) throw new ArgumentException(null, nameof(jobChange));
            if (jobChange.Change.FilePath == null) throw new ArgumentException(null, nameof(jobChange));

            MultiPointSynchronizer.CheckStateReadOnly();

            var context = MultiPointSynchronizer.NewContext(this);
            if (context == null) throw new InvalidOperationException();

            var parentPath = Path.GetDirectoryName(jobChange.Change.FilePath);
            var parentId = GetEntryIdByFilePath(parentPath);
            if (parentId == null)
            {
                Log(TraceLevel.Warning, "Entry with parent path '" + parentPath + "' was not found. Cannot apply created change. Retrying.");
                return Task.FromResult(ApplyChangeStatus.Retry);
            }

            var entry = new StateSyncEntry
            {
                FileName = Path.GetFileName(jobChange.Change.FilePath),
                Attributes = jobChange.Change.Attributes,
                CreationTime = jobChange.Change.CreationTime,
                LastWriteTime = jobChange.Change.LastWriteTime,
                Size = jobChange.Change.Size,
                ParentId = parentId
            };

            return ApplyCreatedOrChangedChangeAsync(context, jobChange, entry, cancellationToken);
        }

        /// <summary>
        /// Applies metadata only; CreationTime is not copied here. The state entry is saved first,
        /// inside a transaction. A file system error or cancellation rolls it back and returns the
        /// context's status. Success deletes the job change and commits.
        /// </summary>
        protected virtual async Task<ApplyChangeStatus> ApplyChangedChangeAsync(SyncJobChange jobChange, CancellationToken cancellationToken)
        {
            if (jobChange == null) throw new ArgumentNullException(nameof(jobChange));
            if (jobChange.Change == null) throw new ArgumentException(null, nameof(jobChange));
            if (jobChange.Change.FilePath == null) throw new ArgumentException(null, nameof(jobChange));
            if (FileSystemWrite == null && FileSystemWriteAsync == null) throw new SynchronizationException("SYN0022: Endpoint " + this + " is not writable.");

            MultiPointSynchronizer.CheckStateReadOnly();

            var entry = StateProvider.GetEntryByFilePath(this, jobChange.Change.FilePath);
            if (entry == null)
            {
                Log(TraceLevel.Warning, "Entry for change " + jobChange.Trace() + " was not found by path '" + jobChange.Change.FilePath + "'. Cannot apply changed change. Retrying.");
                return ApplyChangeStatus.Retry;
            }

            entry.Attributes = jobChange.Change.Attributes;
            entry.LastWriteTime = jobChange.Change.LastWriteTime;
            entry.Size = jobChange.Change.Size;

            var context = MultiPointSynchronizer.NewContext(this);
            if (context == null) throw new InvalidOperationException();

            var txName = Guid.NewGuid().ToString("N");
            StateProvider.BeginTransaction(txName);
            try
            {
                SaveEntry(entry);

                var options = new SyncUpdateEntryOptions
                {
                    CanCreate = true,
                    CancellationToken = cancellationToken,
                    JobChange = jobChange
                };
                if (FileSystemWrite != null)
                {
                    Log(TraceLevel.Verbose, "Calling " + FileSystem.GetType().FullName + ".UpdateEntry entry:" + entry, nameof(ApplyChangedChangeAsync));
                    MultiPointSynchronizer.SafeCall(context, () => FileSystemWrite.UpdateEntry(context, entry, options));
                }
                else
                {
                    Log(TraceLevel.Verbose, "Calling " + FileSystem.GetType().FullName + ".UpdateEntryAsync entry:" + entry, nameof(ApplyChangedChangeAsync));
                    await MultiPointSynchronizer.SafeCallAsync(context, FileSystemWriteAsync.UpdateEntryAsync(context, entry, options)).ConfigureAwait(false);
                }
                if (context.HasErrors || options.CancellationToken.IsCancellationRequested)
                {
                    StateProvider.RollbackTransaction(txName);
                    return context.ErrorChangeStatus;
                }

                StateProvider.DeleteJobChanges(jobChange.State.JobId, jobChange.State.ChangeId);
                StateProvider.CommitTransaction(txName);
                return ApplyChangeStatus.Success;
            }
            catch
            {
                StateProvider.RollbackTransaction(txName);
                throw;
            }
        }

        /// <summary>
        /// A content change for a path the state does not know is applied as a creation instead.
        /// </summary>
        protected virtual Task<ApplyChangeStatus> ApplyContentChangedChangeAsync(SyncJobChange jobChange, CancellationToken cancellationToken)
        {
            if (jobChange == null) throw new ArgumentNullException(nameof(jobChange));
            if (jobChange.Change == null) throw new ArgumentException(null, nameof(jobChange));
            if (jobChange.Change.FilePath == null) throw new ArgumentException(null, nameof(jobChange));

            MultiPointSynchronizer.CheckStateReadOnly();

            var context = MultiPointSynchronizer.NewContext(this);
            if (context == null) throw new InvalidOperationException();

            var entry = StateProvider.GetEntryByFilePath(this, jobChange.Change.FilePath);
            // not found, try a create
            if (entry == null)
            {
                Log(TraceLevel.Warning, "Entry for change " + jobChange.Trace() + " was not found by path '" + jobChange.Change.FilePath + "'. Cannot apply change as a content change, trying as a created change. ");
                return ApplyCreatedChangeAsync(jobChange, cancellationToken);
            }

            entry.Attributes = jobChange.Change.Attributes;
            entry.CreationTime = jobChange.Change.CreationTime;
            entry.LastWriteTime = jobChange.Change.LastWriteTime;
            entry.Size = jobChange.Change.Size;

            return ApplyCreatedOrChangedChangeAsync(context, jobChange, entry, cancellationToken);
        }

        /// <summary>
        /// Writes created or content-changed entries. Without on-demand content, direct content
        /// access lets the file system apply the content itself. Otherwise UpdateEntry runs with
        /// CanCreate, after the Id of the uploaded temporary entry is adopted for files. Either
        /// way, the entry must come back with an Id and a non-temporary name, or the result is
        /// Failure.
        /// </summary>
        private async Task<ApplyChangeStatus> ApplyCreatedOrChangedChangeAsync(SyncContext context, SyncJobChange jobChange, StateSyncEntry entry, CancellationToken cancellationToken)
        {
            if (!FileSystem.HasCapability(SyncFileSystemCapability.OnDemandContent) &&
                DirectContentAccess != null)
            {
                Log(TraceLevel.Verbose, "Calling " + FileSystem.GetType().FullName + ".ApplyContentChange entry:" + entry.Trace(), nameof(ApplyCreatedOrChangedChangeAsync));
                MultiPointSynchronizer.SafeCall(context, () => DirectContentAccess.ApplyContentChange(context, entry, jobChange));
                if (context.HasErrors || cancellationToken.IsCancellationRequested) return context.ErrorChangeStatus;
                if (entry.Id == null)
                {
                    Log(TraceLevel.Error, FileSystem.GetType().FullName + " IDirectContentAccess implementation for ApplyContentChange method is invalid as it doesn't report error and doesn't set SyncEntry's Id.");
                    return ApplyChangeStatus.Failure;
                }
            }
            else
            {
                if (FileSystemWrite == null && FileSystemWriteAsync == null) throw new SynchronizationException("SYN0023: Endpoint " + this + " is not writable.");
                var options = new SyncUpdateEntryOptions
                {
                    CancellationToken = cancellationToken,
                    CanCreate = true,
                    JobChange = jobChange
                };

                // Directories and on-demand file systems need no uploaded copy. A missing uploaded
                // entry returns Retry.
                if (!entry.IsDirectory && !FileSystem.HasCapability(SyncFileSystemCapability.OnDemandContent))
                {
                    // Get uploaded entry
                    var uploadedEntry = await MultiPointSynchronizer.ContentMover.GetDestinationEntryAsync(context, jobChange, false).ConfigureAwait(false);
                    if (context.HasErrors || options.CancellationToken.IsCancellationRequested) return context.ErrorChangeStatus;

                    if (uploadedEntry == null)
                    {
                        // This case should not happen very often. Most common reason is a modification just after an upload.
                        Log(TraceLevel.Warning, "Temp entry for change " + jobChange.Trace() + " was not found. Cannot content change this entry. Retrying.");
                        return ApplyChangeStatus.Retry;
                    }

                    // Re-affect entry id for update operation
                    entry.Id = uploadedEntry.Id;
                }
                if (FileSystemWrite != null)
                {
                    Log(TraceLevel.Verbose, "Calling " + FileSystem.GetType().FullName + ".UpdateEntry entry:" + entry.Trace(), nameof(ApplyCreatedOrChangedChangeAsync));
                    MultiPointSynchronizer.SafeCall(context, () => FileSystemWrite.UpdateEntry(context, entry, options));
                    if (context.HasErrors || options.CancellationToken.IsCancellationRequested) return context.ErrorChangeStatus;
                    if (entry.Id == null)
                    {
                        Log(TraceLevel.Error, FileSystem.GetType().FullName + " ISyncFileSystemWrite implementation for UpdateEntry method is invalid as it doesn't report error and doesn't set SyncEntry's Id.");
                        return ApplyChangeStatus.Failure;
                    }

                    if (MultiPointSynchronizer.ContentMover.IsTemporaryFile(entry.FileName))
                    {
                        Log(TraceLevel.Error, FileSystem.GetType().FullName + " ISyncFileSystemWrite implementation for UpdateEntry method is invalid as it doesn't report error and returns a StateSyncEntry with a temp name: " + entry.Trace(true));
                        return ApplyChangeStatus.Failure;
                    }
                }
                else
                {
                    Log(TraceLevel.Verbose, "Calling " + FileSystem.GetType().FullName + ".UpdateEntryAsync entry:" + entry.Trace(), nameof(ApplyCreatedOrChangedChangeAsync));
                    await MultiPointSynchronizer.SafeCallAsync(context, FileSystemWriteAsync.UpdateEntryAsync(context, entry, options)).ConfigureAwait(false);
                    if (context.HasErrors || options.CancellationToken.IsCancellationRequested) return context.ErrorChangeStatus;
                    if (entry.Id == null)
                    {
                        Log(TraceLevel.Error, FileSystem.GetType().FullName + " ISyncFileSystemWriteAsync implementation for UpdateEntryAsync method is invalid as it doesn't report error and doesn't set SyncEntry's Id.");
                        return ApplyChangeStatus.Failure;
                    }

                    if (MultiPointSynchronizer.ContentMover.IsTemporaryFile(entry.FileName))
                    {
                        Log(TraceLevel.Error, FileSystem.GetType().FullName + " ISyncFileSystemWriteAsync implementation for UpdateEntryAsync method is invalid as it doesn't report error and returns a StateSyncEntry with a temp name: " + entry.Trace(true));
                        return ApplyChangeStatus.Failure;
                    }
                }
            }

            // The update completed successfully
            var txName = Guid.NewGuid().ToString("N");
            StateProvider.BeginTransaction(txName);
            try
            {
                SaveEntry(entry);
                StateProvider.DeleteJobChanges(jobChange.State.JobId, jobChange.State.ChangeId);
                StateProvider.CommitTransaction(txName);
                return ApplyChangeStatus.Success;
            }
            catch
            {
                StateProvider.RollbackTransaction(txName);
                throw;
            }
        }

        /// <summary>
        /// The source endpoint and its source entry must still exist, or the result is Retry. If
        /// the target path is already gone, the source state entry is removed and the change counts
        /// as a success. Otherwise the target state entry and the file are deleted in one
        /// transaction, and the source state entry is removed after the commit.
        /// </summary>
        protected virtual async Task<ApplyChangeStatus> ApplyDeletedChangeAsync(SyncJobChange jobChange, CancellationToken cancellationToken)
        {
            if (jobChange == null) throw new ArgumentNullException(nameof(jobChange));
            if (jobChange.Change == null) throw new ArgumentException(null, nameof(jobChange));
            if (jobChange.Change.EventEndPointIdentifier == null) throw new ArgumentException(null, nameof(jobChange));
            if (jobChange.Change.EntryId == null) throw new ArgumentException(null, nameof(jobChange));
            if (jobChange.Change.FilePath == null) throw new ArgumentException(null, nameof(jobChange));
            if (FileSystemWrite == null && FileSystemWriteAsync == null) throw new SynchronizationException("SYN0024: Endpoint " + this + " is not writable.");

            MultiPointSynchronizer.CheckStateReadOnly();

            var sourceEndPoint = MultiPointSynchronizer.GetEndPoint(jobChange.Change.EventEndPointIdentifier);
            if (sourceEndPoint == null)
            {
                Log(TraceLevel.Warning, "EndPointSynchronizer for change " + jobChange.Trace() + " was not found. Cannot apply deleted change. Retrying.");
                return ApplyChangeStatus.Retry;
            }

            var sourceEntry = StateProvider.GetEntry(sourceEndPoint, jobChange.Change.EntryId);
            if (sourceEntry == null)
            {
                Log(TraceLevel.Warning, "Entry for change " + jobChange.Trace() + " was not found by id '" + jobChange.Change.EntryId + "' in its source end point '" + sourceEndPoint + "'. Cannot apply deleted change. Retrying.");
                return ApplyChangeStatus.Retry;
            }

            var entry = StateProvider.GetEntryByFilePath(this, jobChange.Change.FilePath);
            if (entry == null)
            {
                // Deleting an entry that doesn't exist anymore is tolerated
                Log(TraceLevel.Warning, "Entry for change " + jobChange.Trace() + " was not found by path '" + jobChange.Change.FilePath + "'. Cannot apply deleted change.");
                StateProvider.DeleteEntries(sourceEndPoint, jobChange.Change.EntryId);
                return ApplyChangeStatus.Success;
            }

            var context = MultiPointSynchronizer.NewContext(this);
            if (context == null) throw new InvalidOperationException();

            var txName = Guid.NewGuid().ToString("N");
            StateProvider.BeginTransaction(txName);
            try
            {
                var options = new SyncDeleteEntryOptions
                {
                    CancellationToken = cancellationToken,
                    JobChange = jobChange
                };

                if (entry != null)
                {
                    StateProvider.DeleteEntries(this, entry.Id);
                }

                if (FileSystemWrite != null)
                {
                    Log(TraceLevel.Verbose, "Calling " + FileSystem.GetType().FullName + ".DeleteEntry change:" + jobChange.Trace(), nameof(ApplyDeletedChangeAsync));
                    MultiPointSynchronizer.SafeCall(context, () => FileSystemWrite.DeleteEntry(context, entry, options));
                }
                else
                {
                    Log(TraceLevel.Verbose, "Calling " + FileSystem.GetType().FullName + ".DeleteEntryAsync change:" + jobChange.Trace(), nameof(ApplyDeletedChangeAsync));
                    await MultiPointSynchronizer.SafeCallAsync(context, FileSystemWriteAsync.DeleteEntryAsync(context, entry, options)).ConfigureAwait(false);
                }
                if (context.HasErrors || options.CancellationToken.IsCancellationRequested)
                {
                    StateProvider.RollbackTransaction(txName);
                    return context.ErrorChangeStatus;
                }
                // The update completed successfully
                StateProvider.DeleteJobChanges(jobChange.State.JobId, jobChange.State.ChangeId);
                StateProvider.CommitTransaction(txName);
                StateProvider.DeleteEntries(sourceEndPoint, jobChange.Change.EntryId);
                return ApplyChangeStatus.Success;
            }
            catch
            {
                StateProvider.RollbackTransaction(txName);
                throw;
            }
        }

        /// <summary>
        /// Finds the entry by its old path, then applies the new name, the metadata and the parent
        /// resolved from the new path. Retry is returned when the old path or the new parent is
        /// unknown, or when another entry already uses the name in the target parent. The save and
        /// the write share one transaction.
        /// </summary>
        protected virtual async Task<ApplyChangeStatus> ApplyMovedChangeAsync(SyncJobChange jobChange, CancellationToken cancellationToken)
        {
            if (jobChange == null) throw new ArgumentNullException(nameof(jobChange));
            if (jobChange.Change == null) throw new ArgumentException(null, nameof(jobChange));
            if (jobChange.Change.OldFilePath == null) throw new ArgumentException(null, nameof(jobChange));
            if (FileSystemWrite == null && FileSystemWriteAsync == null) throw new SynchronizationException("SYN0025: Endpoint " + this + " is not writable.");

            MultiPointSynchronizer.CheckStateReadOnly();

            var entry = StateProvider.GetEntryByFilePath(this, jobChange.Change.OldFilePath);
            if (entry == null)
            {
                Log(TraceLevel.Warning, "Old entry for change " + jobChange.Trace() + " was not found by path '" + jobChange.Change.OldFilePath + "'. Cannot apply moved change. Retrying.");
                return ApplyChangeStatus.Retry;
            }

            entry.FileName = Path.GetFileName(jobChange.Change.FilePath);
            entry.Attributes = jobChange.Change.Attributes;
            entry.CreationTime = jobChange.Change.CreationTime;
            entry.LastWriteTime = jobChange.Change.LastWriteTime;
            entry.Size = jobChange.Change.Size;

            // Detect if parent changed
            var parentPath = Path.GetDirectoryName(jobChange.Change.FilePath);
            var parentId = GetEntryIdByFilePath(parentPath);
            if (parentId == null)
            {
                Log(TraceLevel.Warning, "Entry with path '" + parentPath + "' was not found. Cannot determine if this entry parent id '" + entry.ParentId + "' must be updated. Retrying.");
                return ApplyChangeStatus.Retry;
            }

            // Check if target doesn't already exist
            var existing = GetEntryByName(parentId, entry.Name);
            if (existing != null && existing.Id != entry.Id)
            {
                Log(TraceLevel.Warning, "Moving entry " + entry.Trace(true) + " is conflicting with existing state entry " + existing.Trace(true) + ". Retrying.");
                return ApplyChangeStatus.Retry;
            }

            // If parent is not up to date then update
            if (parentId != entry.ParentId)
            {
                entry.ParentId = parentId;
            }

            var context = MultiPointSynchronizer.NewContext(this);
            if (context == null) throw new InvalidOperationException();

            var txName = Guid.NewGuid().ToString("N");
            StateProvider.BeginTransaction(txName);
            try
            {
                SaveEntry(entry);
                var options = new SyncUpdateEntryOptions
                {
                    CanCreate = true,
                    CancellationToken = cancellationToken,
                    JobChange = jobChange
                };
                if (FileSystemWrite != null)
                {
                    Log(TraceLevel.Verbose, "Calling " + FileSystem.GetType().FullName + ".UpdateEntry entry:" + entry.Trace(), nameof(ApplyMovedChangeAsync));
                    MultiPointSynchronizer.SafeCall(context, () => FileSystemWrite.UpdateEntry(context, entry, options));
                }
                else
                {
                    Log(TraceLevel.Verbose, "Calling " + FileSystem.GetType().FullName + ".UpdateEntryAsync entry:" + entry.Trace(), nameof(ApplyMovedChangeAsync));
                    await MultiPointSynchronizer.SafeCallAsync(context, FileSystemWriteAsync.UpdateEntryAsync(context, entry, options)).ConfigureAwait(false);
                }
                if (context.HasErrors || options.CancellationToken.IsCancellationRequested)
                {
                    StateProvider.RollbackTransaction(txName);
                    return context.ErrorChangeStatus;
                }

                StateProvider.DeleteJobChanges(jobChange.State.JobId, jobChange.State.ChangeId);
                StateProvider.CommitTransaction(txName);
                return ApplyChangeStatus.Success;
            }
            catch
            {
                StateProvider.RollbackTransaction(txName);
                throw;
            }
        }

        /// <summary>
        /// A ConstraintException from the provider means the entry clashes with an existing one. It
        /// is rethrown as SYN0029 with the original exception as inner exception.
        /// </summary>
        protected virtual void SaveEntry(StateSyncEntry entry)
        {
            if (entry == null) throw new ArgumentNullException(nameof(entry));
            MultiPointSynchronizer.CheckStateReadOnly();
            try
            {
                StateProvider.SaveEntry(this, entry);
            }
            catch (ConstraintException e)
            {
                throw new SynchronizationException("SYN0029: Enty " + entry.Trace(true) + " cannot be saved as it's conflicting with another existing one.", e);
            }
        }

        /// <summary>
        /// Dispatches a job change by event type. Any type outside the five handled ones throws
        /// NotSupportedException, and an endpoint that cannot write throws SYN0026.
        /// </summary>
        protected virtual Task<ApplyChangeStatus> ApplyChangeAsync(SyncJobChange jobChange, CancellationToken cancellationToken)
        {
            if (jobChange == null) throw new ArgumentNullException(nameof(jobChange));
            if (FileSystemWrite == null && FileSystemWriteAsync == null) throw new SynchronizationException("SYN0026: Endpoint " + this + " is not writable.");

            MultiPointSynchronizer.CheckStateReadOnly();

            Log(TraceLevel.Verbose, "Change " + jobChange.Trace());
            switch (jobChange.Change.EventType)
            {
                case SyncFileSystemEventType.Created:
                    return ApplyCreatedChangeAsync(jobChange, cancellationToken);
                case SyncFileSystemEventType.Changed:
                    return ApplyChangedChangeAsync(jobChange, cancellationToken);
                case SyncFileSystemEventType.ContentChanged:
                    return ApplyContentChangedChangeAsync(jobChange, cancellationToken);
                case SyncFileSystemEventType.Deleted:
                    return ApplyDeletedChangeAsync(jobChange, cancellationToken);
                case SyncFileSystemEventType.Moved:
                    return ApplyMovedChangeAsync(jobChange, cancellationToken);
                default:
                    throw new NotSupportedException();
            }
        }

        #endregion

        /// <summary>
        /// Asks the multipoint synchronizer for sources of the path among all endpoints except this
        /// one.
        /// </summary>
        public IReadOnlyList<SyncEntrySource> GetSources(string relativeFilePath)
            => MultiPointSynchronizer.GetSources(relativeFilePath, MultiPointSynchronizer.EndPoints.Where(e => e != this));

        public override string ToString() => Identifier;

        /// <summary>
        /// Immutable holder for the five change lists produced by UpdateState. It rejects null
        /// lists. IsEmpty lets the save methods return early.
        /// </summary>
        protected class StateDiff
        {
            public StateDiff(
                IReadOnlyList<StateEvent> createdEntries,
                IReadOnlyList<StateEvent> movedEntries,
                IReadOnlyList<StateEvent> changedEntries,
                IReadOnlyList<StateEvent> contentChangedEntries,
                IReadOnlyList<StateEvent> deletedEntries)
            {
                if (createdEntries == null) throw new ArgumentNullException(nameof(createdEntries));
                if (movedEntries == null) throw new ArgumentNullException(nameof(movedEntries));
                if (changedEntries == null) throw new ArgumentNullException(nameof(changedEntries));
                if (contentChangedEntries == null) throw new ArgumentNullException(nameof(contentChangedEntries));
                if (deletedEntries == null) throw new ArgumentNullException(nameof(deletedEntries));

                CreatedEntries = createdEntries;
                MovedEntries = movedEntries;
                ChangedEntries = changedEntries;
                ContentChangedEntries = contentChangedEntries;
                DeletedEntries = deletedEntries;
            }

            public bool IsEmpty => CreatedEntries.Count == 0 && MovedEntries.Count == 0 && ChangedEntries.Count == 0 && ContentChangedEntries.Count == 0 && DeletedEntries.Count == 0;
            public IReadOnlyList<StateEvent> CreatedEntries { get; }
            public IReadOnlyList<StateEvent> MovedEntries { get; }
            public IReadOnlyList<StateEvent> ChangedEntries { get; }
            public IReadOnlyList<StateEvent> ContentChangedEntries { get; }
            public IReadOnlyList<StateEvent> DeletedEntries { get; }
        }

        /// <summary>
        /// The managed branch stops monitoring, disposes the file system unless the options say not
        /// to, and disposes the timer. The finalizer path only sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    StopEventMonitoring();
                    if (!Options.DontDisposeFileSystem && FileSystem is IDisposable disposableFileSystem)
                    {
                        disposableFileSystem.Dispose();
                    }
                    _eventsTimer?.Dispose();
                }
                _disposedValue = true;
            }
        }


        /// <summary>
        /// Finalizer path: managed objects may already be finalized, so it only marks the instance
        /// disposed.
        /// </summary>
        ~EndPointSynchronizer()
        {
            Dispose(false);
        }

        /// <summary>
        /// Suppressing finalization after an explicit dispose avoids a redundant finalizer run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
