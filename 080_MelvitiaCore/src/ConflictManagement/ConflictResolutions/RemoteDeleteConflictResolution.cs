/*
 * Describes a conflict where the remote item was deleted while a local change exists, offering to
 * accept the deletion locally, restore the remote item, or resolve later.
 */
using Melvitia.Core.Properties;
using SyncEngine.Model;
using System;

namespace Melvitia.Core.ConflictManagement.ConflictResolutions
{
    internal class RemoteDeleteConflictResolution : ConflictResolution
    {
        public RemoteDeleteConflictResolution(DiffConflict conflict, ISyncManipulator syncManipulator)
            : base(ConflictType.RemoteDelete, conflict)
        {
            var localDiff = conflict.Local;
            var localName = localDiff.Object.SyncObject.Name;
            // The description wording follows the local side's IsFileOperation, while the remote
            // change wording follows the remote side's.
            Description = conflict.Local.IsFileOperation
                ? string.Format(Resources.ConflictResolver_RemoteFileDelete_Description, localName)
                : string.Format(Resources.ConflictResolver_RemoteFolderDelete_Description, localName);
            LocalChangeDescription = GetLocalChangeDescription(localDiff);
            var remoteChangeDescriptionTemplate = conflict.Remote.IsFileOperation
                ? Resources.ConflictResolver_RemoteChangeDescription_Delete_File
                : Resources.ConflictResolver_RemoteChangeDescription_Delete_Folder;
            // The remote object's ModifiedAt is the time shown for the deletion.
            RemoteChangeDescription = string.Format(remoteChangeDescriptionTemplate, FormatDateTime(conflict.Remote.Object.SyncObject.ModifiedAt));
            // Both actions pass the whole conflict and run only when chosen.
            ActionsList.Add(ConflictAction.DeleteLocal(conflict.Local.IsFileOperation, () => syncManipulator.AcceptRemoteDeleteAsync(conflict)));
            ActionsList.Add(ConflictAction.RestoreRemote(conflict.Local.IsFileOperation, () => syncManipulator.RestoreRemoteDeleteAsync(conflict)));
            ActionsList.Add(ConflictAction.ResolveLater());
        }
    }
}
