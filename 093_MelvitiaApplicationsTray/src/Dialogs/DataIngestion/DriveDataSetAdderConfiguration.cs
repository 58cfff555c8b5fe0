/*
 * Supplies DriveDataSetAdder with its temporary working folder, read once from the tray settings
 * when the object is built, so this instance keeps that value afterwards.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class DriveDataSetAdderConfiguration : IDriveDataSetAdderConfiguration
    {
        public DriveDataSetAdderConfiguration(ITrayConfigurationSettings trayConfigurationSettings)
        {
            var tempDirectoryPath = trayConfigurationSettings.GetProcessBasedTemporaryWorkingDirectory();
            TemporaryWorkingDirectory = tempDirectoryPath.ToFolderPath();
        }

        public FolderPath TemporaryWorkingDirectory { get; }
    }
}
