/*
 * Reverts local changes by writing a LocalChangesBuilder's file and folder lists into the sync
 * store's shared local state, inside the store access lease and the manager's linked cancellation
 * source. RevertChangesToLocalAsync wraps the work in WithAbortOnClosedCancellationToken. When the
 * builder holds entries, it logs them at debug level. It then calls UpdateLocalState under a
 * performance log and passes along the caller's lockedStore.
 */
using Autodesk.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melvitia.Core.Utils;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine;
using SyncEngine.Model;

namespace Melvitia.Core
{
    internal sealed partial class SyncManager
        : ISyncManager, ISyncManagerPausedProvider, ISyncManagerEvents, IDisposable, ISyncLocalActions,
            ISyncManagerTriggers, ISyncManagerServicesForJobRefresher, IVirtualFileSystemDispatcher
    {
        /// <summary>
        /// The files and folders written to the store come from the builder that
        /// DoWithSyncStoreAsync hands in, not from changes; changes only supplies a count, used by
        /// the timing log and passed to ToActionOverload.
        /// </summary>
        public Task RevertChangesToLocalAsync(
            IReadOnlyCollection<DiffRecord> changes,
            ISyncStoreActions lockedStore)
        {
            return WithAbortOnClosedCancellationToken(async ct =>
            {
                await _syncStoreAccess.DoWithSyncStoreAsync(_accessLease, _linkedCancellationTokenSource,
                    this.ToActionOverload((ISyncStoreAccess syncStoreAccess, LocalChangesBuilder localChanges) =>
                        {
                            var currentFiles = localChanges.CurrentFiles;
                            var currentFolders = localChanges.CurrentFolders;
                            var deletedFiles = localChanges.DeletedFiles;
                            var deletedFolders = localChanges.DeletedFolders;
                            // Sum of all four collections; for example two current files and one
                            // deleted folder give 3, logged as "Reverted 3 changes to local".
                            int changeCount = currentFiles.Count + currentFolders.Count + deletedFiles.Count + deletedFolders.Count;
                            // An empty builder skips only this debug log, and the store update
                            // below still runs with the empty collections.
                            if (changeCount != 0)
                            {
                                // Deleted entries are joined through their Value and current
                                // entries through their string form, one per line.
                                _logger.Log(
                                    LogType.Debug,
                                    new[]
                                    {
                                        new KeyValuePair<string, string>("CurrentFiles", string.Join(Environment.NewLine, currentFiles)),
                                        new KeyValuePair<string, string>("CurrentFolders", string.Join(Environment.NewLine, currentFolders)),
                                        new KeyValuePair<string, string>("DeletedFiles", string.Join(Environment.NewLine, deletedFiles.Select(x => x.Value))),
                                        new KeyValuePair<string, string>("DeletedFolders", string.Join(Environment.NewLine, deletedFolders.Select(x => x.Value)))
                                    },
                                    $"Reverted {changeCount} changes to local",
                                    changeCount);
                            }

                            // The timing message counts the caller's collection, which comes from
                            // a different source than changeCount, so the two numbers can differ.
                            using (_logger.CreatePerformanceLog(
                                LogType.Debug, null, null, "Attempting to apply {number} changes locally: Updating sync store shared state",
                                (changes.Count)))
                            {
                                // The method name is passed along with the four collections and
                                // the caller's lockedStore.
                                syncStoreAccess.UpdateLocalState(
                                    currentFiles,
                                    deletedFiles,
                                    currentFolders,
                                    deletedFolders,
                                    lockedStore,
                                    nameof(RevertChangesToLocalAsync));
                            }
                        }, ct,
                        changes.Count)).ConfigureAwait(false);
            });
        }
    }
}
