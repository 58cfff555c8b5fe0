using Autodesk.Common.IO;

namespace Melvitia.Core.Contracts
{
    /// <summary>
    /// Answers questions about placeholder state at local paths during scanning.
    /// </summary>
    public interface IPlaceholderInformationProvider
    {
        /// <summary>
        ///     Determines if a placeholder's state at the given path is excluded.
        /// </summary>
        /// <param name="path">A file local path. Usually this should be retrieved from <see cref="Api.IApi.GetInformation(Autodesk.Common.IO.IRelativePath)"/></param>
        /// <returns>
        ///     True if the file exists and it's <see cref="Autodesk.Common.Virtualization.PlaceholderStates.PlaceholderState.Excluded" /> state is true.
        /// </returns>
        bool GetFilePlaceholderExcludedState(FilePath path);

        /// <summary>
        ///     Determines whether a folder is already physically present in the scanning folder
        /// </summary>
        /// <param name="path">A folder local path. </param>
        /// <returns>
        ///     True if the folder exists and it's <see cref="Autodesk.Common.Virtualization.PlaceholderStates.PlaceholderState.FullyPresent" /> state is true.
        /// </returns>
        bool GetFolderPlaceholderAlreadySyncedOnDisk(FolderPath path);
    }
    /// <summary>
    /// Decides which paths scanning skips. Files are skipped because of filter rules; folders are
    /// skipped because they are already synced.
    /// </summary>
    public interface IScanningPathIgnoreFilter
    {
        /// <summary>
        /// Determines if the virtual drive should ignore a specific file path during scanning because some filter rule indicates that
        /// the path was excluded via filtering.
        /// </summary>
        /// <param name="path">The file path.</param>
        /// <returns>True if the path should be ignored, false otherwise.</returns>
        bool ShouldIgnoreFilteredFile(FilePath path);

        /// <summary>
        /// Determines if the virtual drive should ignore a specific folder path during scanning because it has already been synced.
        /// </summary>
        /// <param name="path">The folder path.</param>
        /// <returns>True if the path should be ignored, false otherwise.</returns>
        bool ShouldIgnoreAlreadySyncedFolder(FolderPath path);
    }
}
