using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.ShellBoost
{
    /// <summary>
    /// Capture information about a failed browse mount due to a dirty browse location <see cref="BrowseLocationMount" />
    /// </summary>
    internal sealed class DriveMountFailedDueToFolderNotEmptyArgs : IDriveMountFailedEventArgs, IDriveMountFailedDueToFolderNotEmptyArgs
    {
        /// <summary>
        /// The path that was not empty
        /// </summary>
        public FolderPath FolderPath { get; }

        /// <summary>
        /// Construct the class with the contextual information to send to an <see cref="DriveMountFailed" /> call
        /// </summary>
        /// <param name="folderPath">The folder path for the browse location</param>
        public DriveMountFailedDueToFolderNotEmptyArgs(FolderPath folderPath)
        {
            // A null path fails at construction, so consumers can read FolderPath without
            // checking.
            Check.IsNotNull(folderPath, nameof(folderPath));

            this.FolderPath = folderPath;
        }
    }
}
