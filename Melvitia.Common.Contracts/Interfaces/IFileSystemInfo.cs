using System;
using System.IO;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IFileSystemInfo
{
    string FullName { get; }

    string Name { get; }

    bool Exists { get; }

    FileAttributes Attributes { get; }

    DateTime CreationTimeUtc { get; }

    DateTime LastWriteTimeUtc { get; }
}
