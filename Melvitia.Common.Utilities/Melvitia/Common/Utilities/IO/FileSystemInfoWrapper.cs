using System;
using System.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.IO;

internal class FileSystemInfoWrapper : IFileSystemInfo
{
    private readonly FileSystemInfo _info;

    protected FileSystemInfoWrapper(FileSystemInfo info) => _info = info;

    public string FullName => _info.FullName;

    public string Name => _info.Name;

    public bool Exists => _info.Exists;

    public FileAttributes Attributes => _info.Attributes;

    public DateTime CreationTimeUtc => _info.CreationTimeUtc;

    public DateTime LastWriteTimeUtc => _info.LastWriteTimeUtc;
}
