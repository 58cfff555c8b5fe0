/*
 * Builds placeholder metadata for a file or folder known only from the local disk, so it can be
 * handled like any other IFileSystemObjectInformation. Every value is either fixed or derived from
 * the three constructor arguments when the object is built, and none changes afterward.
 */
namespace Melvitia.VirtualFileSystem.Shell
{
    using System;
    using System.Collections.Generic;

    using Autodesk.Common.IO;

    using Melvitia.Common.Contracts.FileSystem.Common;
    using Melvitia.FileSystem.Common.Contracts;

    internal class ExclusivelyOnDiskItemExtendedInformation : IFileSystemObjectExtendedInformation
    {
        public ExclusivelyOnDiskItemExtendedInformation(string fileOrFolderFullPath, string fileOrFolderName, bool isDirectory)
        {
            // Each instance gets a fresh random id, so two objects built for the same path have
            // different FileIds.
            FileId = new FileSystemId(Guid.NewGuid().ToString(), string.Empty);
            Name = new FileSystemName(fileOrFolderName);
            // Both timestamps are the construction time, not the item's real times on disk, and
            // Size is 0 even for files.
            CreatedAt = DateTimeOffset.Now;
            ModifiedAt = DateTimeOffset.Now;
            Size = 0;
            // The RelativePath is built from the full path argument exactly as given.
            RelativePath = new RelativePath(fileOrFolderFullPath);
            // Every permission flag is true, so delete, move, rename and create are all reported
            // as allowed.
            CanDelete = true;
            CanMove = true;
            CanRename = true;
            CanCreate = true;
            // isDirectory alone drives IsFile, IsFolder and ObjectType, so the three always agree.
            IsFile = !isDirectory;
            IsFolder = isDirectory;
            ObjectType = isDirectory ? IFileSystemObjectInformation.Type.Folder : IFileSystemObjectInformation.Type.File;
            Properties = new Dictionary<string, IFileSystemPropertyValue>();
            // The item is reported as unlocked, with an empty holder and DateTimeOffset.MinValue
            // as its time.
            FileLockInformation = new FileLockInformation(FileLockStatus.Unlocked, string.Empty, DateTimeOffset.MinValue);
            FileComplianceInformation = new FileComplianceInformation(FileComplianceStatus.NotApplicable);
            NamingStandard = FolderNamingStandard.Empty;
        }

        public IFileLockInformation FileLockInformation { get; }

        public IFolderNamingStandard NamingStandard { get; }

        public IReadOnlyDictionary<string, IFileSystemPropertyValue> Properties { get; }

        public IFileSystemObjectInformation.Type ObjectType { get; }

        public bool IsFile { get; }

        public bool IsFolder { get; }

        public FileSystemId FileId { get; }

        public FileSystemName Name { get; }

        public DateTimeOffset CreatedAt { get; }

        public DateTimeOffset ModifiedAt { get; }

        public long Size { get; }

        public RelativePath RelativePath { get; }

        public bool CanDelete { get; }

        public bool CanMove { get; }

        public bool CanRename { get; }

        public bool CanCreate { get; }

        public IFileComplianceInformation FileComplianceInformation { get; }
    }
}
