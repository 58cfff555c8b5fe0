/*
 * Turns sync-engine diff records into local change commands and job types. ToDiffRecordCommand
 * builds absolute paths under the subscription root and gets the item id and parent id through
 * ToIdAndParentId. It looks up optional property information for that id, then picks a command
 * from the pair of record kind and object kind. The smaller helpers build paths and FileSystemIds
 * from sync objects. ToJobType maps the same record kinds to JobType values, with the file or
 * folder choice coming from IsFileOperation.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.JobProcessor;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine.Model;

namespace Melvitia.Core
{
    internal static class DiffRecordExtensions
    {
        /// <summary>
        /// Supports create, delete and move for both files and folders, but modify only for files,
        /// and any other pair throws InvalidOperationException. isReverting is passed on only to
        /// the file delete and file modify commands.
        /// </summary>
        internal static LocalChangeCommand ToDiffRecordCommand(this DiffRecord change, FileSystemPath subscriptionRoot, IFileSystemId subscriptionRootFolderId, IReadOnlyDictionary<FileSystemId, FilePropertyInformation> itemInformation, bool isReverting)
        {
            // Example: root C:\Sub with change.Path "A\b.txt" gives C:\Sub\A\b.txt; if change.Path
            // were rooted, Path.Combine would return it unchanged.
            var rootChangedFullPath = new FileSystemPath(Path.Combine(subscriptionRoot, change.Path));
            // Takes the directory of the item's path, so the example gives C:\Sub\A. Only the
            // create commands use this parent folder; delete, move and modify receive the item's
            // own path.
            var folderFullPath = new FileSystemPath(Path.GetDirectoryName(rootChangedFullPath.GetExtendedPath()).GetNonExtendedPath());
            // The parent id falls back to subscriptionRootFolderId when the record has no parent
            // folder.
            var (id, parentId) = change.ToIdAndParentId(subscriptionRootFolderId);

            // Returns the entry for id if present. Otherwise it returns a placeholder with no
            // properties, unknown lock, empty naming standard and unknown compliance. It is called
            // once per needed field, so a file case looks up the dictionary twice.
            FilePropertyInformation GetItemInformation()
            {
                if (itemInformation.TryGetValue(id, out var info))
                {
                    return info;
                }

                return new FilePropertyInformation(ImmutableDictionary<string, IFileSystemPropertyValue>.Empty, FileLockInformation.UnknownLockInformation, FolderNamingStandard.Empty, FileComplianceInformation.UnknownCompliance());
            }

            switch (change.Object.SyncObject)
            {
                // Folders are given Create in their capabilities, while the file cases below carry
                // only Delete, Move and Update.
                case SyncFolder syncFolder when change is DiffRecord.Create:
                    return new FolderCreatedCommand(new FolderPath(folderFullPath),
                                                    new RemoteFolder(id, parentId, new FileSystemName(syncFolder.Name), syncFolder.CreatedAt, syncFolder.ModifiedAt, false, RemoteFileCapabilities.Create | RemoteFileCapabilities.Delete | RemoteFileCapabilities.Move | RemoteFileCapabilities.Update,
                                                                     null, GetItemInformation().NamingStandard),
                                                    change);
                case SyncFile syncFile when change is DiffRecord.Create:
                    return new FileCreatedCommand(new FolderPath(folderFullPath),
                                                  new RemoteFile(id, parentId, new FileSystemName(syncFile.Name), syncFile.Size, syncFile.Version, GetItemInformation().LockInformation, syncFile.CreatedAt, syncFile.ModifiedAt, false,
                                                                 RemoteFileCapabilities.Delete | RemoteFileCapabilities.Move | RemoteFileCapabilities.Update, complianceInformation: GetItemInformation().FileCompliance),
                                                  change);
                // A folder delete needs only the path and the record, so no RemoteFolder or
                // property lookup is built.
                case SyncFolder syncFolder when change is DiffRecord.Delete:
                    return new FolderDeletedCommand(new FolderPath(rootChangedFullPath), change);
                case SyncFile syncFile when change is DiffRecord.Delete:
                    return new FileDeletedCommand(new FilePath(rootChangedFullPath),
                                                  new RemoteFile(id, parentId, new FileSystemName(syncFile.Name), syncFile.Size, syncFile.Version, GetItemInformation().LockInformation, syncFile.CreatedAt, syncFile.ModifiedAt, false,
                                                                 RemoteFileCapabilities.Delete | RemoteFileCapabilities.Move | RemoteFileCapabilities.Update, complianceInformation: GetItemInformation().FileCompliance),
                                                  change,
                                                  isReverting);

                case SyncFolder syncFolder when change is DiffRecord.Move move:
                    // The previous path is joined to the root the same way as the current one; the
                    // command takes the new path first and the old path second.
                    var oldFolderRootFullPath = new FileSystemPath(Path.Combine(subscriptionRoot, move.PrevPath));
                    return new FolderMovedCommand(new FolderPath(rootChangedFullPath),
                                                  new FolderPath(oldFolderRootFullPath),
                                                  new RemoteFolder(id, parentId, new FileSystemName(syncFolder.Name), syncFolder.CreatedAt, syncFolder.ModifiedAt, false, RemoteFileCapabilities.Create | RemoteFileCapabilities.Delete | RemoteFileCapabilities.Move | RemoteFileCapabilities.Update,
                                                                   null, GetItemInformation().NamingStandard), change);
                case SyncFile syncFile when change is DiffRecord.Move move:
                {
                    var oldFileRootFullPath = new FileSystemPath(Path.Combine(subscriptionRoot, move.PrevPath));
                    return new FileMovedCommand(new FilePath(rootChangedFullPath),
                                                new FilePath(oldFileRootFullPath),
                                                new RemoteFile(id, parentId, new FileSystemName(syncFile.Name), syncFile.Size, syncFile.Version, GetItemInformation().LockInformation, syncFile.CreatedAt, syncFile.ModifiedAt, false,
                                                               RemoteFileCapabilities.Delete | RemoteFileCapabilities.Move | RemoteFileCapabilities.Update, complianceInformation: GetItemInformation().FileCompliance),
                                                change);
                }
                // A Modify record on a folder does not match here and falls through to the default
                // case.
                case SyncFile syncFile when change is DiffRecord.Modify modify:
                    // We have to do this case manually because the changes made by the user on an offline file will show up here as an edit. The reason is that beforeSyncObject and AfterSyncObject appear to use a combination of the subscription
                    // root and the item's path to build a path on the machine. For a file that is not available offline, the before item exists on disk as a downloaded file, so the path works as expected. When the after wants to build its path, it fails
                    // because the file no longer exists on disk due to the sparse file and the path is not opened with extended path support. Ideally the SyncEngine would not look at file existence when evaluating a diff, and would instead use the fileId to
                    // discern if the file changed. However, switching that check from the path to the fileid exhibits odd behavior and thus remains broken.
                {
                    // The cast assumes the previous object is also a SyncFile, and throws
                    // InvalidCastException if it is not.
                    var beforeFile = (SyncFile) modify.Prev.SyncObject;
                    // Example: version unchanged but size 10 before and 12 after gives true; a
                    // change that keeps version and size, such as timestamps only, gives false.
                    var isContentChanged = beforeFile.Version != syncFile.Version || beforeFile.Size != syncFile.Size;
                    return new FileModifiedCommand(new FilePath(rootChangedFullPath),
                                                   new RemoteFile(id, parentId, new FileSystemName(syncFile.Name), syncFile.Size, syncFile.Version, GetItemInformation().LockInformation, syncFile.CreatedAt, syncFile.ModifiedAt,
                                                                  false, RemoteFileCapabilities.Delete | RemoteFileCapabilities.Move | RemoteFileCapabilities.Update, complianceInformation: GetItemInformation().FileCompliance), isContentChanged, isReverting, change);
                }
                default:
                    // The message names both the record type and the sync object type so the
                    // unsupported pair can be identified.
                    throw new InvalidOperationException($"Cannot perform an operation of type `{change.GetType().Name}` for an object of type `{change.Object.SyncObject.GetType().Name}`");
            }

        }

        /// <summary>
        /// Wraps the joined path in FolderPath even when the record is a file.
        /// </summary>
        internal static FolderPath GetObjectPath(this DiffRecord diffRecord, FileSystemPath root) => new(Path.Combine(root, diffRecord.Path));
        /// <summary>
        /// Unlike ToDiffRecordCommand, this takes the directory of the plain joined value, without
        /// converting to the extended form first.
        /// </summary>
        internal static FolderPath GetParentPath(this DiffRecord diffRecord, FileSystemPath root) => new(Path.GetDirectoryName(diffRecord.GetObjectPath(root).Value));
        internal static FolderPath GetOriginalObjectPath(this DiffRecord.Move moveRecord, FileSystemPath root) => new(Path.Combine(root, moveRecord.PrevPath));

        /// <summary>
        /// The id always comes from the object itself; only the parent has a fallback.
        /// </summary>
        internal static (FileSystemId id, IFileSystemId parentId) ToIdAndParentId(this DiffRecord record, IFileSystemId defaultParentId) =>
                (record.Object.SyncObject.ToFileSystemId(), record.Object.ParentSyncFolder.GetFileSystemIdOrDefault(defaultParentId));

        /// <summary>
        /// Builds the concrete type directly, while CreateFileSystemId below goes through whatever
        /// factory is passed.
        /// </summary>
        internal static FileSystemId ToFileSystemId(this ISyncObject syncObject) => new(syncObject.Id, syncObject.ProviderMetadata);
        internal static IFileSystemId CreateFileSystemId(this IFileSystemIdFactory factory, ISyncObject syncObject) => factory.CreateFileSystemId(syncObject.Id, syncObject.ProviderMetadata);

        internal static IFileSystemId GetFileSystemIdOrDefault(this SyncFolder syncFolder, IFileSystemId defaultId)
        {
            // Can be called on a null folder because extension methods accept a null receiver;
            // null yields defaultId.
            return syncFolder == null ? defaultId : new FileSystemId(syncFolder.Id, syncFolder.ProviderMetadata);
        }

        /// <summary>
        /// Modify is accepted only for files, and a record that is none of the four subtypes throws
        /// ArgumentException.
        /// </summary>
        internal static JobType ToJobType(this DiffRecord diffRecord)
        {
            switch (diffRecord)
            {
                case DiffRecord.Create:
                    return diffRecord.IsFileOperation ? JobType.CreateFile : JobType.CreateFolder;
                case DiffRecord.Delete:
                    return diffRecord.IsFileOperation ? JobType.DeleteFile : JobType.DeleteFolder;
                case DiffRecord.Modify:
                    if (!diffRecord.IsFileOperation)
                    {
                        throw new ArgumentException("Invalid DiffRecord that specifies a modify operation not on a file", nameof(diffRecord));
                    }

                    return JobType.UpdateFile;
                case DiffRecord.Move:
                    return diffRecord.IsFileOperation ? JobType.MoveFile : JobType.MoveFolder;
                default:
                    throw new ArgumentException($"Invalid DiffRecord type", nameof(diffRecord));
            }
        }
    }
}
