using System;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Shell.Interfaces;

/// <summary>Shows and hides a drive in the shell.</summary>
public interface IDriveMounter
{
    void MountDrive(string driveName, FolderPath workspaceLocation, FilePath driveIconPath, Guid driveId);

    void DismountDrive(Guid driveId, bool sessionEnding = false);

    void Reset(Guid driveId);

    void RefreshAllDrives();
}
