/*
 * Builds the user-facing text and choices for a move or rename conflict: a description stamped
 * with the remote item's modification date and time, a local change description, and actions to
 * keep the local move, take the remote move or decide later.
 */
using Melvitia.Core.Properties;
using SyncEngine.Model;
using System;

namespace Melvitia.Core.ConflictManagement.ConflictResolutions
{
    internal class MoveConflictResolution : ConflictResolution
    {
        public MoveConflictResolution(DiffConflict conflict, ISyncManipulator syncManipulator)
            : base(ConflictType.MoveRename, conflict)
        {
            var date = conflict.Remote.Object.SyncObject.ModifiedAt;
            var dateString = FormatDate(date);
            var timeString = FormatTime(date);
            string fileDescriptionTemplate = Resources.ConflictResolver_MoveConflict_Description_File;
            string folderDescriptionTemplate = Resources.ConflictResolver_MoveConflict_Description_Folder;
            // File or folder wording follows the local side's IsFileOperation, as do both move
            // actions.
            Description = conflict.Local.IsFileOperation
                ? string.Format(fileDescriptionTemplate, dateString, timeString)
                : string.Format(folderDescriptionTemplate, dateString, timeString);
            LocalChangeDescription = conflict.Local.IsFileOperation ? Resources.ConflictResolver_LocalChangeDescription_Move_File : Resources.ConflictResolver_LocalChangeDescription_Move_Folder;
            // The lambdas capture the conflict and call the sync manipulator only when the user
            // picks that action.
            ActionsList.Add(ConflictAction.KeepLocalMove(conflict.Local.IsFileOperation, () => syncManipulator.UseLocalMove(conflict)));
            ActionsList.Add(ConflictAction.TakeRemoteMove(conflict.Local.IsFileOperation, () => syncManipulator.UseRemoteMove(conflict)));
            ActionsList.Add(ConflictAction.ResolveLater());
        }
    }
}
