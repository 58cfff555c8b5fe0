using System;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>What the engine knows of one file or folder of a drive.</summary>
    public interface IFileSystemObjectInformation
    {
        public enum Type
        {
            File,
            Folder,
        }

        Type ObjectType { get; }

        bool IsFile { get; }

        bool IsFolder { get; }

        FileSystemId FileId { get; }

        FileSystemName Name { get; }

        DateTimeOffset CreatedAt { get; }

        DateTimeOffset ModifiedAt { get; }

        long Size { get; }

        RelativePath RelativePath { get; }

        bool CanDelete { get; }

        bool CanMove { get; }

        bool CanRename { get; }

        bool CanCreate { get; }
    }
}
