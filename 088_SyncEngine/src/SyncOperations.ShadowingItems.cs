using System;
using System.Collections.Generic;
using System.Linq;
using SyncEngine.Model;
using Melvitia.FileSystem.Common.Contracts;

namespace SyncEngine
{
    public sealed partial class SyncOperations
    {
        /// <summary>
        /// Items already placed in the result that were modified at the path a move leaves, but are
        /// other objects than the moved one, shadow that path: each is given a temporary name first
        /// (a move to it), recorded in remappedSyncObjects so later records use that name.
        /// </summary>
        private static void TemporarilyMoveShadowingModifiedItems(
            DiffRecord.Move move,
            List<DiffRecord> result,
            Dictionary<SyncObjectId, TemporarySyncObject> remappedSyncObjects)
        {
            var shadowing = result.OfType<DiffRecord.Modify>()
                .Where(m => string.Equals(m.Path.Value, move.PrevPath.Value, StringComparison.OrdinalIgnoreCase)
                            && m.Object.SyncObject.Id != move.Object.SyncObject.Id
                            && !remappedSyncObjects.ContainsKey(m.Object.SyncObject.Id))
                .ToList();

            foreach (DiffRecord.Modify modify in shadowing)
            {
                TemporarySyncObject temporary = TemporarySyncObject.CreateTempNameSyncObject(modify.Object.SyncObject, modify.Path);
                var temporaryObject = new DiffObject(modify.Object.Hash, modify.Object.ParentHash, temporary.TempObject, modify.Object.ParentSyncFolder);
                remappedSyncObjects[modify.Object.SyncObject.Id] = temporary;
                result.Add(new DiffRecord.Move(temporaryObject, temporary.TempPath, modify.Object, modify.Path));
            }
        }
    }
}
