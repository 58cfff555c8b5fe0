/*
 * Keeps the current file action entries, keyed case-insensitively by file name, and applies
 * changes to them on a dedicated background thread. Producers call ProcessFileActionsEntry, which
 * only queues the change and signals an AutoResetEvent. The worker thread drains the queue,
 * updates the dictionary and raises FileActionsEntryInstanceChange on its own thread. Readers get
 * entries through FileActionEntries or through CollectFileActionsEntriesToProcess, which picks
 * entries that have been idle long enough and returns a hash of the picked set.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading;

namespace Melvitia.Server.WorkspaceMonitor
{
    internal sealed class FileActionsEntryProcessor : IDisposable
    {
        private System.Collections.Concurrent.ConcurrentDictionary<string, WorkspaceMonitor.FileActionsEntry> FileActionsCollection
        {
            get; 
            set;
        }

        private readonly Thread _fileActionEventProcessingThread;
        private readonly AutoResetEvent _processfileActionEvent_AutoResetEvent = new AutoResetEvent(false);
        private readonly ConcurrentQueue<FileActionsEntryInstance> _fileActionEventQueue = new ConcurrentQueue<FileActionsEntryInstance>();

        private sealed class FileActionsEntryInstance
        {
            public FileActionsEntryInstance(WorkspaceMonitor.FileActionsEntry fileActEntry, bool isDelete)
            {
                this.Entry = fileActEntry;
                this.IsDelete = isDelete;
            }

            public WorkspaceMonitor.FileActionsEntry Entry { get; set; }
            public bool IsDelete { get; set; }
        }

        public FileActionsEntryProcessor()
        {
            // OrdinalIgnoreCase makes "C:\A.txt" and "c:\a.txt" the same key, so changes to either
            // update one entry.
            this.FileActionsCollection = new ConcurrentDictionary<string, WorkspaceMonitor.FileActionsEntry>(System.StringComparer.OrdinalIgnoreCase);
            this._fileActionEventProcessingThread = new System.Threading.Thread(ProcessFileActionEvent);
            // As a background thread, the worker does not keep the process alive at shutdown.
            _fileActionEventProcessingThread.IsBackground = true;
            this._fileActionEventProcessingThread.Start();
        }

        public void Dispose()
        {
            this._fileActionEventProcessingThread.Abort();
            _processfileActionEvent_AutoResetEvent.Dispose();
        }

        internal ICollection<WorkspaceMonitor.FileActionsEntry> FileActionEntries
        {
            get
            {
                return this.FileActionsCollection.Values;
            }
        }

        internal event System.EventHandler<FileActionsEntryArgs> FileActionsEntryInstanceChange;

        internal void ProcessFileActionsEntry(WorkspaceMonitor.FileActionsEntry fileActEntry, bool isDelete)
        {
            // The item is enqueued before Set, so the woken worker finds it; changes are applied
            // in the order they were queued.
            _fileActionEventQueue.Enqueue(new FileActionsEntryInstance(fileActEntry, isDelete));
            this._processfileActionEvent_AutoResetEvent.Set();
        }

        internal class FileActionsEntryArgs : System.EventArgs
        {
            public FileActionsEntryArgs(WorkspaceMonitor.FileActionsEntry entry, bool isDelete)
            {
                this.Entry = entry;
                this.IsDelete = isDelete;
            }

            public WorkspaceMonitor.FileActionsEntry Entry { get; private set; }
            public bool IsDelete { get; private set; }
        }

        internal class CollectFileActionsEntriesToProcessResult
        {
            public CollectFileActionsEntriesToProcessResult(IEnumerable<WorkspaceMonitor.FileActionsEntry> entries, int entriesListHashCode)
            {
                this.Entries = entries;
                this.EntriesListHashCode = entriesListHashCode;
            }

            public IEnumerable<WorkspaceMonitor.FileActionsEntry> Entries { get; private set; }
            public int EntriesListHashCode { get; private set; }
        }

        /// <summary>
        /// Returns the entries whose LastUpdate is more than lastModifiedMinumiumSeconds before
        /// now, along with an XOR of hashes of each picked entry's file name and a time token. With
        /// a threshold of 10, an entry updated 20 seconds ago is picked and one updated 5 seconds
        /// ago is not. The hash is built inside the Where lambda, so it depends on ToList running
        /// the filter before the second constructor argument reads the captured variable; XOR also
        /// makes it independent of dictionary order.
        /// </summary>
        internal CollectFileActionsEntriesToProcessResult CollectFileActionsEntriesToProcess(double lastModifiedMinumiumSeconds)
        {
            var current = DateTime.Now;
            int entriesListHashCode = 0;
            return new CollectFileActionsEntriesToProcessResult(
               this.FileActionsCollection.Values.Where(
                   entry =>
                   {
                       var diff = current - entry.LastUpdate;
                       if (diff.TotalSeconds > lastModifiedMinumiumSeconds)
                       {
                           string fileNameTicks = entry.LastUpdate.Ticks.ToString();
                           if(entry.Action == WorkspaceMonitor.FileActionsEntry.ActionType.Sync &&
                               diff.TotalMinutes > entry.AutoSyncIntervalMins)
                           {
                               // For a Sync entry idle longer than its AutoSyncIntervalMins, the
                               // token becomes the elapsed minutes instead of the fixed ticks, so
                               // the hash keeps changing as time passes; with an interval of 3 and
                               // 5.5 minutes idle, the token is built from 5.5.
                               fileNameTicks = diff.TotalMinutes.ToString();
                           }
                           entriesListHashCode ^= (entry.FileName + "-" + fileNameTicks).GetHashCode();
                           return true;
                       }

                       return false;
                   }).ToList(),
               entriesListHashCode);
        }

        private void ProcessFileActionEvent()
        {
            try
            {
                while (true)
                {
                    // An AutoResetEvent that was set while the worker was busy stays signalled, so
                    // this wait returns at once when items arrived during the previous drain;
                    // checking Count first avoids blocking when items are already queued.
                    if (this._fileActionEventQueue.Count == 0)
                    {
                        _processfileActionEvent_AutoResetEvent.WaitOne();
                    }

                    FileActionsEntryInstance fileActService;
                    while (_fileActionEventQueue.TryDequeue(out fileActService))
                    {
                        // Each change is applied separately, so a throwing event handler does not
                        // stop the remaining queued changes.
                        try
                        {
                            this.UpdateFileActionsCollection(fileActService);
                        }
                        catch             
                        {
                            /*"Nom" (no-op) - downstream event handlers need to catch their own errors.*/
                        }
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // ResetAbort cancels the abort so the exception is not rethrown at the end of the
                // catch; the method then returns and the thread ends.
                System.Threading.Thread.ResetAbort();
            }
        }

        /// <summary>
        /// For a delete, TryRemove yields the removed instance, or null when the name was not
        /// present, in which case no event is raised. Otherwise AddOrUpdate stores the incoming
        /// entry for a new name, or copies Action, IsNew and IsOpened onto the instance already
        /// stored, and returns the stored instance, which is what subscribers receive.
        /// </summary>
        private void UpdateFileActionsCollection(FileActionsEntryInstance entry)
        {
            WorkspaceMonitor.FileActionsEntry removed = null;
            if (entry.IsDelete)
            {
                this.FileActionsCollection.TryRemove(entry.Entry.FileName, out removed);
            }
            else
            {
                
                removed = this.FileActionsCollection.AddOrUpdate(entry.Entry.FileName, entry.Entry, 
                (key, existingEntry) =>
                {
                    existingEntry.Action = entry.Entry.Action;
                    existingEntry.IsNew = entry.Entry.IsNew;
                    existingEntry.IsOpened = entry.Entry.IsOpened;
                    return existingEntry;
                });
            }

            if (removed != null && this.FileActionsEntryInstanceChange != null)
            {
                // The sender is null and the handler runs on the worker thread, so UI subscribers
                // have to marshal to their own thread.
                this.FileActionsEntryInstanceChange(null,
                new FileActionsEntryArgs(removed, entry.IsDelete));
            }
        }
    }
}
