using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.VirtualFileSystem.Contracts.Notifications;

namespace Melvitia.VirtualFileSystem.Contracts
{
    /// <summary>Mounts and dismounts drives and finds the drive of a path.</summary>
    public interface IVirtualFileSystemMounter : IDisposable
    {
        event EventHandler<DriveEventArgs>? DriveMounted;

        event EventHandler<DriveEventArgs>? DriveDismounted;

        event EventHandler<DriveFailedEventArgs>? DriveMountingFailed;

        event EventHandler<DriveFailedEventArgs>? DriveDismountingFailed;

        Task<IMountedDrive> MountAsync(string driveName, FolderPath workspaceRootPath, FilePath driveIconPath, Guid driveId, string driveType, string immutableUniqueId, VirtualFileSystemType virtualFileSystemType);

        Task UnMountAsync(Guid driveId);

        IMountedDrive FindDriveByPath(IFileSystemPath path);

        IMountedDrive? TryFindDriveByPath(IFileSystemPath path);

        IMountedDrive? FindDriveForAll(IEnumerable<IFileSystemPath> paths);

        IMountedDrive? FindDriveForAny(IEnumerable<IFileSystemPath> paths);

        FolderPath GetMountLocation(string driveType);

        Task<bool> WaitForMountedDrive(string driveType, int timeout = 20_000);

        IMountedDrive? FindDriveByInstanceId(Guid id);

        IMountedDrive? FindDriveByType(string type);

        IReadOnlyCollection<IMountedDrive> GetMountedDrives();

        Task ShutdownAsync();

        IReadOnlyCollection<IDriveSettings> GetAllDriveSettings();

        IDriveSettings? FindDriveSettingsByDriveType(string driveType);
    }
}
