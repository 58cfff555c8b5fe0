using Melvitia.Core.Properties;
using System;

using SE = SyncEngine.Model;

namespace Melvitia.Core.ConflictManagement.ConflictResolutions
{
    /// <summary>
    /// Conflict type that shows up when a remote file was modified but the local one was deleted. The supported resolutions are:
    ///     - Keep mine: Deleted from the server
    ///     - Keep theirs: Restore the copy on disk
    /// </summary>
    internal class LocalDeleteConflictResolution : ConflictResolution
    {
        public LocalDeleteConflictResolution(SE.DiffConflict conflict, ISyncManipulator syncManipulator) : base(SE.ConflictType.LocalDelete, conflict)
        {
            // Both descriptions name the item by its local name.
            var localName = conflict.Local.Object.SyncObject.Name;
            var remoteChange = ConflictResolution.GetRemoteChangeDescriptionTemplate(conflict.Remote);

            Description = conflict.Local.IsFileOperation
                ? string.Format(Resources.ConflictResolver_LocalFileDelete_Description, localName)
                : string.Format(Resources.ConflictResolver_LocalFolderDelete_Description, localName);

            LocalChangeDescription = conflict.Local.IsFileOperation
                ? Resources.ConflictResolver_LocalChangeDescription_Delete_File
                : Resources.ConflictResolver_LocalChangeDescription_Delete_Folder;

            // Fills the remote template with the remote modification time in local time.
            RemoteChangeDescription = string.Format(remoteChange, ConflictResolution.FormatDateTime(conflict.Remote.Object.SyncObject.ModifiedAt));

            // Order sets the display order: keep mine (delete remote), keep theirs (restore
            // local), then resolve later.
            ActionsList.Add(ConflictAction.DeleteRemote(conflict.Local.IsFileOperation, () => syncManipulator.AcceptLocalDelete(conflict)));
            ActionsList.Add(ConflictAction.RestoreLocal(conflict.Local.IsFileOperation, () => syncManipulator.UndoLocalDeleteAsync(conflict)));
            ActionsList.Add(ConflictAction.ResolveLater());
        }
    }
}
