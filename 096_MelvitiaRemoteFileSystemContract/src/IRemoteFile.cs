/*
 * Extends the remote item contract with a file's size, version, hidden flag, lock state and
 * compliance details.
 */
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;


namespace Melvitia.RemoteFileSystem.Contracts;

public interface IRemoteFile : IRemoteFileSystemItem
{
    long FileSize { get; }

    IFileLockInformation LockInformation { get; }

    long Version { get; }

    bool Hidden { get; }

    IFileComplianceInformation ComplianceInformation { get; }
}
