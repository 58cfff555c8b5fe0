/*
 * Creates an IDriveDataSetAdder, taking the destination either as a mounted drive or as a target
 * folder path.
 */
using Autodesk.Common.IO;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal interface IDriveDataSetAdderFactory
    {
        IDriveDataSetAdder CreateDataSetAdder(IMountedDrive drive);
        IDriveDataSetAdder CreateDataSetAdder(FolderPath targetPath);
    }
}
