/*
 * Describes a name conflict caused by a local change: the description names the local item, the
 * remote change description shows the remote modification time, and the actions offer automatic
 * rename, manual resolution by launching an explorer, or resolving later, the first two acting on
 * the local path.
 */
using Melvitia.Core.Properties;
using SyncEngine.Model;
using System;

namespace Melvitia.Core.ConflictManagement.ConflictResolutions
{
    internal class NameConflictResolution : ConflictResolution
    {
        public NameConflictResolution(DiffConflict conflict, ISyncManipulator syncManipulator)
            : base(ConflictType.Name, conflict)
        {
            var localDiff = conflict.Local;
            var localName = localDiff.Object.SyncObject.Name;
            Description = string.Format(GetDescriptionTemplate(localDiff), localName);
            LocalChangeDescription = GetLocalChangeDescription(localDiff);
            RemoteChangeDescription = string.Format(GetRemoteChangeDescriptionTemplate(conflict.Remote), FormatDateTime(conflict.Remote.Object.SyncObject.ModifiedAt));
            ActionsList.Add(ConflictAction.AutoRename(conflict.Local.IsFileOperation, localName, () => syncManipulator.AutoRenameAsync(conflict.Local.Path)));
            ActionsList.Add(ConflictAction.ResolveManually(conflict.Local.IsFileOperation, localName, () => syncManipulator.LaunchExplorer(conflict.Local.Path)));
            ActionsList.Add(ConflictAction.ResolveLater());
        }

        private static string GetDescriptionTemplate(DiffRecord local)
        {
            var isFileOperation = local.IsFileOperation;
            // Guarded cases come before unguarded ones for the same record type, so the first
            // match decides; for example, a local Move of a folder skips the file case and returns
            // the folder move template. Only files have a Modify template, and any other record,
            // such as a folder Modify, throws, so the constructor fails before any action is
            // added.
            switch (local)
            {
                case DiffRecord.Create when isFileOperation:
                    return Resources.ConflictResolver_NameConflict_Description_Create_File;
                case DiffRecord.Create:
                    return Resources.ConflictResolver_NameConflict_Description_Create_Folder;
                case DiffRecord.Move when isFileOperation:
                    return Resources.ConflictResolver_NameConflict_Description_Move_File;
                case DiffRecord.Move:
                    return Resources.ConflictResolver_NameConflict_Description_Move_Folder;
                case DiffRecord.Modify when isFileOperation:
                    return Resources.ConflictResolver_NameConflict_Description_Modify_File;
                default:
                    throw new ArgumentException($"A name conflict can only occur due to a local create or move / rename.\n  DiffRecord type: {local.GetType()}\n  IsFileOperation:{local.IsFileOperation}\n  Path:{local.Path.Value}");
            }
        }
    }
}
