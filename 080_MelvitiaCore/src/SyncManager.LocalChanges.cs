using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Core.Utils;
using SyncEngine;
using SyncEngine.Model;

namespace Melvitia.Core
{
    internal sealed partial class SyncManager
    {
        /// <summary>
        /// Keeps the changes whose parent folder has a local path; the others can't be placed on disk.
        /// </summary>
        private static IReadOnlyCollection<DiffRecord> FilterChangesWithLocalPaths(
            IReadOnlyCollection<DiffRecord> changes,
            IReadOnlyDictionary<SyncObjectId, RelativePath> localPathsByFolderId)
        {
            return changes
                .Where(x => x.Object.ParentSyncFolder != null && localPathsByFolderId.ContainsKey(x.Object.ParentSyncFolder.Id))
                .ToList();
        }

        /// <summary>
        /// Writes the local changes gathered while reverting into the local state of the store the
        /// caller holds locked.
        /// </summary>
        private void ApplyLocalChanges(ISyncStoreAccess syncStoreAccess, LocalChangesBuilder localChanges, ISyncStoreActions lockedStore)
        {
            var currentFiles = localChanges.CurrentFiles;
            var currentFolders = localChanges.CurrentFolders;
            var deletedFiles = localChanges.DeletedFiles;
            var deletedFolders = localChanges.DeletedFolders;
            int changeCount = currentFiles.Count + currentFolders.Count + deletedFiles.Count + deletedFolders.Count;
            if (changeCount == 0)
            {
                return;
            }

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

            syncStoreAccess.UpdateLocalState(currentFiles, deletedFiles, currentFolders, deletedFolders, lockedStore, nameof(RevertChangesToLocalAsync));
        }
    }
}
