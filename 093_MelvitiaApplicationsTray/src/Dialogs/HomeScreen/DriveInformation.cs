using System;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen
{
    /// <summary>
    /// Record representing information about a drive for display purposes.
    /// </summary>
    /// <param name="ShortDriveName">The short name of the drive.</param>
    /// <param name="DriveId">The unique identifier (GUID) of the drive.</param>
    /// <param name="DriveType">The type of the drive.</param>
    internal sealed record DriveInformation(string ShortDriveName, Guid DriveId, string DriveType);
}
