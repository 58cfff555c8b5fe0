/*
 * Creates an analytics object for a given mounted drive.
 */
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.ShellBoost
{
    internal interface IDriveAnalyticsFactory
    {
        IDriveAnalytics CreateAnalyticsForDrive(IMountedDrive drive);
    }
}
