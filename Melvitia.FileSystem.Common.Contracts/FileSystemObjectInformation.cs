using System;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>
    /// What the engine knows of a file or folder: identity, name, place, times and size. It says
    /// nothing about permissions, so the Can* answers are all true; a caller that knows better
    /// checks permissions itself.
    /// </summary>
    public class FileSystemObjectInformation : IFileSystemObjectInformation
    {
        public FileSystemObjectInformation(IFileSystemObjectInformation.Type objectType, FileSystemId fileId, FileSystemName name, RelativePath relativePath, DateTimeOffset createdAt, DateTimeOffset modifiedAt, long size)
        {
            ObjectType = objectType;
            FileId = fileId;
            Name = name;
            RelativePath = relativePath;
            CreatedAt = createdAt;
            ModifiedAt = modifiedAt;
            Size = size;
        }

        public IFileSystemObjectInformation.Type ObjectType { get; }

        public bool IsFile => ObjectType == IFileSystemObjectInformation.Type.File;

        public bool IsFolder => ObjectType == IFileSystemObjectInformation.Type.Folder;

        public FileSystemId FileId { get; }

        public FileSystemName Name { get; }

        public DateTimeOffset CreatedAt { get; }

        public DateTimeOffset ModifiedAt { get; }

        public long Size { get; }

        public RelativePath RelativePath { get; }

        public bool CanDelete => true;

        public bool CanMove => true;

        public bool CanRename => true;

        public bool CanCreate => true;
    }
}
