/*
 * Creates an error handler for a given mounted drive.
 */
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.ShellBoost
{
    internal interface IDriveErrorHandlerFactory
    {
        IDriveErrorHandler CreateErrorHandlerForDrive(IMountedDrive drive);
    }
}
