/*
 * Defines command objects for local changes. Each one carries the remote object, the local paths
 * involved and the diff records it came from. The abstract base stores those records:
 * single-change commands wrap one record, and FilesCreatedCommand holds several files under one
 * parent folder together with their records. Constructors reject null paths and remote objects
 * through Check.IsNotNull, except for FileDeletedCommand's remote file. The IsReverting and
 * ContentsChanged flags are stored as given.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine.Model;
using System.Collections.Generic;

namespace Melvitia.Core
{
    internal abstract class LocalChangeCommand
    {
        /// <summary>
        /// Kept as the sequence passed in, without copying, so a lazy enumerable is evaluated again
        /// each time it is enumerated.
        /// </summary>
        public IEnumerable<DiffRecord> DiffRecords { get; }

        protected LocalChangeCommand(IEnumerable<DiffRecord> records)
        {
            Check.IsNotNull(records, nameof(records));
            DiffRecords = records;
        }

        /// <summary>
        /// Single-record constructor: wraps the record into a sequence with Yield and chains to the
        /// sequence constructor.
        /// </summary>
        protected LocalChangeCommand(DiffRecord record)
            : this(record.Yield())
        {
            Check.IsNotNull(record, nameof(record));
        }
    }

    internal sealed class FolderCreatedCommand : LocalChangeCommand
    {
        public FolderCreatedCommand(FolderPath parentPath, RemoteFolder remoteFolder, DiffRecord diffRecord)
            : base(diffRecord)
        {
            Check.IsNotNull(parentPath, nameof(parentPath));
            Check.IsNotNull(remoteFolder, nameof(remoteFolder));

            ParentPath = parentPath;
            RemoteFolder = remoteFolder;
        }

        public FolderPath ParentPath { get; }
        public RemoteFolder RemoteFolder { get; }
    }

    internal sealed class FileCreatedCommand : LocalChangeCommand
    {
        public FileCreatedCommand(FolderPath parentPath, RemoteFile remoteFile, DiffRecord diffRecord)
            : base(diffRecord)
        {
            Check.IsNotNull(parentPath, nameof(parentPath));
            Check.IsNotNull(remoteFile, nameof(remoteFile));

            ParentPath = parentPath;
            RemoteFile = remoteFile;
        }

        public FolderPath ParentPath { get; }
        public RemoteFile RemoteFile { get; }
    }

    internal sealed class FilesCreatedCommand : LocalChangeCommand
    {
        /// <summary>
        /// The remote files and the diff records are separate sequences; nothing here checks that
        /// they have the same length or order.
        /// </summary>
        public FilesCreatedCommand(FolderPath parentPath, IEnumerable<RemoteFile> remoteFiles, IEnumerable<DiffRecord> diffRecords)
            : base(diffRecords)
        {
            Check.IsNotNull(parentPath, nameof(parentPath));
            Check.IsNotNull(remoteFiles, nameof(remoteFiles));

            ParentPath = parentPath;
            RemoteFiles = remoteFiles;
        }

        public FolderPath ParentPath { get; }
        public IEnumerable<RemoteFile> RemoteFiles { get; }
    }

    internal class FolderDeletedCommand : LocalChangeCommand
    {
        public FolderDeletedCommand(FolderPath objectPath, DiffRecord diffRecord)
            : base(diffRecord)
        {
            Check.IsNotNull(objectPath, nameof(objectPath));
            ObjectPath = objectPath;
        }

        public FolderPath ObjectPath { get; }
    }

    internal sealed class FileDeletedCommand : LocalChangeCommand
    {
        /// <summary>
        /// Unlike objectPath, remoteFile is stored without a null check, so this constructor does
        /// not guarantee a non-null RemoteFile.
        /// </summary>
        public FileDeletedCommand(FilePath objectPath, RemoteFile remoteFile, DiffRecord diffRecord, bool isReverting)
            : base(diffRecord)
        {
            Check.IsNotNull(objectPath, nameof(objectPath));

            ObjectPath = objectPath;
            RemoteFile = remoteFile;
            IsReverting = isReverting;
        }

        public FilePath ObjectPath { get; }
        public RemoteFile RemoteFile { get; }
        public bool IsReverting { get; }
    }

    internal sealed class FolderMovedCommand : LocalChangeCommand
    {
        /// <summary>
        /// Carries both the new and the original folder path, so the source and destination of the
        /// move are known; all three references must be non-null.
        /// </summary>
        public FolderMovedCommand(FolderPath folderPath, FolderPath originalPath, RemoteFolder remoteFolder, DiffRecord diffRecord)
            : base(diffRecord)
        {
            Check.IsNotNull(folderPath, nameof(folderPath));
            Check.IsNotNull(originalPath, nameof(originalPath));
            Check.IsNotNull(remoteFolder, nameof(remoteFolder));

            FolderPath = folderPath;
            OriginalFolderPath = originalPath;
            RemoteFolder = remoteFolder;
        }

        public FolderPath FolderPath { get; }
        public FolderPath OriginalFolderPath { get; }
        public RemoteFolder RemoteFolder { get; }
    }

    internal sealed class FileMovedCommand : LocalChangeCommand
    {
        public FileMovedCommand(FilePath filePath, FilePath originalPath, RemoteFile remoteFile, DiffRecord diffRecord)
            : base(diffRecord)
        {
            Check.IsNotNull(filePath, nameof(filePath));
            Check.IsNotNull(originalPath, nameof(originalPath));
            Check.IsNotNull(remoteFile, nameof(remoteFile));

            FilePath = filePath;
            OriginalFilePath = originalPath;
            RemoteFile = remoteFile;
        }

        public FilePath FilePath { get; }
        public FilePath OriginalFilePath { get; }
        public RemoteFile RemoteFile { get; }
    }

    internal sealed class FileModifiedCommand : LocalChangeCommand
    {
        /// <summary>
        /// ContentsChanged and IsReverting are independent flags; the constructor does not relate
        /// them to each other or to the diff record.
        /// </summary>
        public FileModifiedCommand(FilePath filePath, RemoteFile remoteFile, bool contentsChanged, bool isReverting, DiffRecord diffRecord)
            : base(diffRecord)
        {
            Check.IsNotNull(filePath, nameof(filePath));
            Check.IsNotNull(remoteFile, nameof(remoteFile));

            FilePath = filePath;
            RemoteFile = remoteFile;
            ContentsChanged = contentsChanged;
            IsReverting = isReverting;
        }

        public FilePath FilePath { get; }
        public RemoteFile RemoteFile { get; }
        public bool ContentsChanged { get; }
        public bool IsReverting { get; }
    }
}
