/*
 * Shows messages for drive mount, registration and unmount failures, with variants that carry the
 * non-empty folder, the unexpected item paths, or the exception.
 */
using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Presenters
{
    internal interface IBadDriveCleanupPresenter
    {
        void ShowDriveMountFailed();
        void ShowUnableToRegisterDrive();
        void ShowUnableToRegisterDriveNotEmpty(FolderPath folderPath);
        void ShowUnableToRegisterDriveUnexpectedItems(IEnumerable<FileSystemPath> unexpectedItemPaths);
        void ShowUnableToUnmountDrive(System.Exception exception);
    }
}
