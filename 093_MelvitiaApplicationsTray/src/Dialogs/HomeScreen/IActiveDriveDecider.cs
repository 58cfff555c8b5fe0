/*
 * Decides which drive to activate, where null means none, records the user's chosen drive, and
 * gets or sets the active drive type.
 */
using System;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen
{
    internal interface IActiveDriveDecider
    {
        Guid? GetDriveToActivate();
        void RecordUserSelectedDrive(Guid? driveId);

        string GetActiveDriveType();

        void SetActiveDriveType(string driveType);
    }
}
