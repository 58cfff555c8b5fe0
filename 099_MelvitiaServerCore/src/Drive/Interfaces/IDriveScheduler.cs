using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Server.Core.Providers;

namespace Melvitia.Server.Core.Drive.Interfaces
{
    /// <summary>
    /// Facade for pending tasks infrastructure.
    /// </summary>
    internal interface IDriveScheduler
    {
        /// <summary>
        /// Schedules the creation empty folders.
        /// </summary>
        /// <param name="drive">The drive to schedule creation on.</param>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="relativePathOfEmptyFolders">The unique empty folders that will recursively
        /// upload structure. Pass in the highest folder possible for the least amount of HTTP calls.</param>
        void ScheduleCreateFolders(IDrive drive, CoreExecutionContext executionContext, IEnumerable<FolderRelativePath> relativePathOfEmptyFolders);

        /// <summary>
        /// Schedules the 'Actual' data transfers after planning, and schedules the correct reference graph building in the workspace.
        /// </summary>
        /// <param name="drive">The drive that is in use.</param>
        /// <param name="executionContext">The modeling application's execution context.</param>
        /// <param name="destinationFolder">The folder to upload the batch to.</param>
        /// <param name="relativePathsOfFilesToUpload">An array of file relative paths to files that are not on disk within the workspace, and should be uploaded.</param>
        void SchedulePhase2Upload(IDrive drive, CoreExecutionContext executionContext, Providers.CoreItem destinationFolder, IEnumerable<FileRelativePath> relativePathsOfFilesToUpload);
    }
}
