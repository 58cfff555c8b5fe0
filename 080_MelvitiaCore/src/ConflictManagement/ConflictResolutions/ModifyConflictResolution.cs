using Melvitia.Core.Properties;
using System;

using SE = SyncEngine.Model;

namespace Melvitia.Core.ConflictManagement.ConflictResolutions
{
    /// <summary>
    /// Conflict type that shows up when both the local and remote files were modified. The supported resolutions are:
    ///     - Keep Mine: Copy the local file on disk to the server
    ///     - Keep Both: Copy the local file on disk to the server & download the server copy
    ///     - Keep Theirs: Download the server copy and replace the file on disk
    /// </summary>
    internal class ModifyConflictResolution : ConflictResolution
    {
        /// <summary>
        /// Only the local side's text is set here; RemoteChangeDescription keeps its empty default.
        /// </summary>
        public ModifyConflictResolution(SE.DiffConflict conflict, ISyncManipulator syncManipulator) : base(SE.ConflictType.Update, conflict)
        {
            var remoteTime = conflict.Remote.Object.SyncObject.ModifiedAt;
            // Date and time are formatted separately to fill two template placeholders, {0} and
            // {1}.
            Description = string.Format(Resources.ConflictResolver_ModifyConflict_Description,
                ConflictResolution.FormatDate(remoteTime),
                ConflictResolution.FormatTime(remoteTime));

            LocalChangeDescription = Resources.ConflictResolver_LocalChangeDescription_Update_File;

            // Order sets the display order: keep mine, keep both, keep theirs, then resolve later.
            ActionsList.Add(ConflictAction.KeepLocalContents(() => syncManipulator.UseLocalUpdate(conflict)));
            ActionsList.Add(ConflictAction.KeepBoth(() => syncManipulator.CopyLocalUpdateAndThenUseRemoteUpdateAsync(conflict)));
            ActionsList.Add(ConflictAction.TakeRemoteContents(() => syncManipulator.UseRemoteUpdate(conflict)));
            ActionsList.Add(ConflictAction.ResolveLater());
        }
    }
}
