/*
 * Copies a remote file's id, lock status, owner and time, capabilities, properties and compliance
 * data into a RemoteFileProperties. LockInformation must not be null.
 */
using IRemoteFile = Melvitia.RemoteFileSystem.Contracts.IRemoteFile;

namespace Melvitia.Core.FileSystemProperties;

internal static class RemoteFileExtensions
{
    public static RemoteFileProperties ToRemoteFileProperties(this IRemoteFile file)
    {
        return new RemoteFileProperties(
            file.Id,
            file.LockInformation.LockStatus,
            file.LockInformation.LockOwner,
            file.LockInformation.LockTime,
            file.Capabilities,
            file.Properties,
            file.ComplianceInformation);

    }
}
