using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    /// <summary>
    /// Configuration for the data ingestion.
    /// </summary>
    internal interface IDriveDataSetAdderConfiguration
    {
        /// <summary>
        /// This directory is used to store temporary files.
        /// </summary>
        FolderPath TemporaryWorkingDirectory { get; }
    }
}
