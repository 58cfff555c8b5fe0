using System;
using System.Collections.Generic;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>A file or folder as a remote file system reports it.</summary>
    public interface IRemoteFileSystemItem
    {
        FileSystemId Id { get; }

        IFileSystemId ParentId { get; }

        FileSystemName Name { get; }

        string DisplayName { get; }

        DateTimeOffset CreatedAt { get; }

        DateTimeOffset ModifiedAt { get; }

        RemoteFileCapabilities Capabilities { get; }

        IReadOnlyDictionary<string, IFileSystemPropertyValue> Properties { get; }
    }
}
