/*
 * Builds one synchronization job from the changes that the state provider has recorded for it.
 * Each stored job change is wrapped, those whose change record cannot be found are dropped, and
 * the rest are replayed in event-time order. Each step checks the change, cancels earlier changes
 * that it supersedes for the same entry, and files it as a content change or an ordinary change.
 * SyncJobChange resolves its change record and source endpoint from the job, so the job's endpoint
 * and state must be set before the changes are wrapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace callback.ShellBoost.Core.Synchronization
{
    public sealed class SyncJob
    {
        public SyncJob(EndPointSynchronizer endPointSynchronizer, StateSyncJob jobState)
        {
            if (endPointSynchronizer == null)
                throw new ArgumentNullException(nameof(endPointSynchronizer));
            if (jobState == null)
                throw new ArgumentNullException(nameof(jobState));

            // Assigned before the loop because each SyncJobChange reads Job.StateProvider and
            // Job.EndPointSynchronizer in its constructor, and error messages call
            // Job.State.Trace.
            State = jobState;
            EndPointSynchronizer = endPointSynchronizer;

            List<SyncJobChange> changes = new List<SyncJobChange>();
            List<SyncJobChange> contentChanges = new List<SyncJobChange>();

            // Removes already kept changes for the same entry id from both lists, optionally only
            // those of one event type. It iterates over array copies because items are removed
            // from the lists while looping.
            void CancelEffectingChanges(string id, SyncFileSystemEventType? typeFilter)
            {
                foreach (SyncJobChange change in changes.ToArray())
                {
                    if (typeFilter.HasValue)
                    {
                        if (change.Change.EventType != typeFilter.Value)
                            continue;
                    }

                    if (change.Change.EntryId == id)
                    {
                        changes.Remove(change);
                    }
                }

                foreach (SyncJobChange change in contentChanges.ToArray())
                {
                    if (typeFilter.HasValue)
                    {
                        if (change.Change.EventType != typeFilter.Value)
                            continue;
                    }

                    if (change.Change.EntryId == id)
                    {
                        contentChanges.Remove(change);
                    }
                }
            }

            // Changes whose record GetChange could not find are skipped. Ordering by EventTime
            // means that "earlier" in the cancellation rules below means earlier in time.
            foreach (SyncJobChange change in StateProvider.EnumerateJobChanges(jobState.Id).Select(c => new SyncJobChange(this, c)).Where(c => c.Change != null).OrderBy(c => c.Change.EventTime))
            {
                // A job applies changes to its own endpoint, so a change raised by that same
                // endpoint is rejected outright.
                if (change.Change.EventEndPointIdentifier == EndPointSynchronizer.Identifier)
                    throw new SynchronizationException("SYN0011: Job Change " + change.Trace(true) + " EventEndPointIdentifier cannot be the same as job EndPointIdentifier.");

                if (change.Change.Status == ChangeStatus.New)
                    throw new SynchronizationException("SYN0003: Implementation of ISyncStateProvider returns New changes when requesting Started ones.");

                switch (change.Change.EventType)
                {
                    // A delete makes every earlier change of any type for the entry pointless.
                    case SyncFileSystemEventType.Deleted:
                        {
                            CancelEffectingChanges(change.Change.EntryId, null);
                        }
                        break;
                    case SyncFileSystemEventType.Changed:
                        {
                            CancelEffectingChanges(change.Change.EntryId, SyncFileSystemEventType.Changed);
                        }
                        break;
                    // The latest content change replaces earlier ones. If an earlier Created for
                    // the entry is found in the content list, that Created is removed and this
                    // change becomes a Created. For example, Created at t1 followed by
                    // ContentChanged at t2 leaves a single Created at t2. Only contentChanges is
                    // searched for the Created.
                    case SyncFileSystemEventType.ContentChanged:
                        {
                            CancelEffectingChanges(change.Change.EntryId, SyncFileSystemEventType.ContentChanged);
                            bool fileCreated = false;
                            foreach (SyncJobChange ch in contentChanges.ToArray())
                            {
                                if (ch.Change.EntryId == change.Change.EntryId && ch.Change.EventType == SyncFileSystemEventType.Created)
                                {
                                    fileCreated = true;
                                    contentChanges.Remove(ch);
                                }
                            }
                            if (fileCreated)
                            {
                                EndPointSynchronizer.Log(System.Diagnostics.TraceLevel.Verbose, $"Change {change.Trace()} type has been changed from ContentChanged to Created.");
                                // This sets EventType on the change object that the provider
                                // returned, rather than on a copy made here.
                                change.Change.EventType = SyncFileSystemEventType.Created;
                            }
                        }
                        break;
                    case SyncFileSystemEventType.Created:
                        {
                            // A new create supersedes earlier creates and content changes of the
                            // same entry.
                            CancelEffectingChanges(change.Change.EntryId, SyncFileSystemEventType.Created);
                            CancelEffectingChanges(change.Change.EntryId, SyncFileSystemEventType.ContentChanged);
                        }
                        break;
                    case SyncFileSystemEventType.Moved:
                        {
                            CancelEffectingChanges(change.Change.EntryId, SyncFileSystemEventType.Moved);
                        }
                        break;
                    default:
                        break;
                }

                // The endpoint decides the split; the current change is added after the
                // cancellations, so it never cancels itself.
                if (EndPointSynchronizer.IsContentChange(change.Change))
                {
                    contentChanges.Add(change);
                }
                else
                {
                    changes.Add(change);
                }
            }

            Changes = changes;
            ContentChanges = contentChanges;
        }

        public Guid Id => State.Id;
        public StateSyncJob State { get; }
        /// <summary>
        /// Computed on every access from the content mover, not stored with the job.
        /// </summary>
        public SyncJobMovingState MovingState => EndPointSynchronizer.MultiPointSynchronizer.ContentMover.GetJobState(this);
        public EndPointSynchronizer EndPointSynchronizer { get; }
        public ISyncStateProvider StateProvider => EndPointSynchronizer.StateProvider;
        public IReadOnlyList<SyncJobChange> Changes { get; }
        public IReadOnlyList<SyncJobChange> ContentChanges { get; }
        internal string FsName => EndPointSynchronizer.FileSystem.GetType().Name + "(" + EndPointSynchronizer.Identifier + ")";
        internal string FsFullName => EndPointSynchronizer.FileSystem.GetType().FullName + "(" + EndPointSynchronizer.Identifier + ")";
        /// <summary>
        /// Sum of both lists; AllChanges yields the ordinary changes first, then the content
        /// changes.
        /// </summary>
        internal int AllChangesCount => Changes.Count + ContentChanges.Count;
        internal IEnumerable<SyncJobChange> AllChanges
        {
            get
            {
                foreach (SyncJobChange c in Changes)
                    yield return c;
                foreach (SyncJobChange c in ContentChanges)
                    yield return c;
            }
        }

        public string Trace() => Trace(false);
        /// <summary>
        /// Builds a one-line summary from the job state plus the count of each non-empty list, with
        /// square brackets when parens is true.
        /// </summary>
        internal string Trace(bool parens = true)
        {
            StringBuilder sb = new StringBuilder();
            if (parens)
                sb.Append('[');
            sb.Append(State.Trace(false));
            if (Changes.Count > 0)
            {
                sb.Append(" Changes=");
                sb.Append(Changes.Count);
            }
            if (ContentChanges.Count > 0)
            {
                sb.Append(" ContentChanges=");
                sb.Append(ContentChanges.Count);
            }
            if (parens)
                sb.Append(']');
            return sb.ToString();
        }

        public override string ToString() => Id.ToString();
    }

    public sealed class SyncJobChange
    {
        public SyncJobChange(SyncJob job, StateSyncJobChange stateJobChange)
        {
            if (job == null)
                throw new ArgumentNullException(nameof(job));
            if (stateJobChange == null)
                throw new ArgumentNullException(nameof(stateJobChange));

            Job = job;
            State = stateJobChange;
            // Change stays null when the provider has no record for the id; SyncJob filters such
            // wrappers out, and SourceSynchronizer is then left unset.
            Change = Job.StateProvider.GetChange(stateJobChange.ChangeId);
            if (Change != null)
            {
                SourceSynchronizer = Job.EndPointSynchronizer.MultiPointSynchronizer.GetEndPoint(Change.EventEndPointIdentifier);
            }
        }

        public SyncJob Job { get; }
        public StateSyncJobChange State { get; }
        public StateSyncChange Change { get; }
        public EndPointSynchronizer SourceSynchronizer { get; }
        public EndPointSynchronizer DestinationSynchronizer => Job.EndPointSynchronizer;

        public string Trace() => Trace(false);
        internal string Trace(bool parens = true)
        {
            StringBuilder sb = new StringBuilder();
            if (parens)
                sb.Append('[');
            // Guards against missing job state or change record so that tracing still works for a
            // partly built entry.
            if (Job?.State != null)
            {
                sb.Append(Job.State.Trace(false));
            }
            if (Change != null)
            {
                sb.Append(' ');
                sb.Append(Change.Trace(false));
            }
            sb.Append(" Status=");
            sb.Append(State.Status);
            if (parens)
                sb.Append(']');
            return sb.ToString();
        }

        public override string ToString() => State.ToString();
    }
}
