using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Shell.Interfaces;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDriveMounter
{
    event Action<IDriveMountFailedEventArgs> DriveMountFailed;

    event Action<Exception> DriveUnmountFailed;

    Task MountDriveAsync(string driveName, FolderPath workspaceLocation, FilePath driveIconPath, Guid driveId, string driveType, string immutableUniqueId, bool mountImmediately, Melvitia.Common.Contracts.FileSystem.Common.VirtualFileSystemType virtualFileSystemType);

    Task DismountDriveAsync(Guid driveId, Melvitia.Common.Contracts.FileSystem.Common.VirtualFileSystemType virtualFileSystemType, bool sessionEnding = false);

    void Reset(Guid driveId);

    void RefreshAllDrives();

    Task<bool> PreviousMountExistsAsync(FolderPath workspaceLocation);

    Task MountDriveConfigurationsAsync();
}
