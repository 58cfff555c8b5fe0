/*
 * Maps a drive type string to an integer display priority.
 */
namespace Melvitia.Applications.Tray.Dialogs.HomeScreen
{
    internal interface IDriveDisplayPriority
    {
        int GetPriority(string driveType);
    }
}
