using System;
using System.IO;
using Autodesk.Common.IO;
using IFileSystem = Autodesk.Common.IO.IFileSystem;
using Melvitia.Core.Contracts;
using CloudFileApi;

namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    /// Exposes the state of current placeholders to outside the Project Forge FileSystem.
    /// </summary>
    public class PlaceholderInformationProvider : IPlaceholderInformationProvider
    {
        private readonly IPlaceholderFactory _placeholderFactory;

        private readonly IFileSystem _fileSystem;

        public PlaceholderInformationProvider(IPlaceholderFactory placeholderFactory, IFileSystem fileSystem)
        {
            _placeholderFactory = placeholderFactory ?? throw new System.ArgumentNullException(nameof(placeholderFactory));
            _fileSystem = fileSystem ?? throw new System.ArgumentNullException(nameof(fileSystem));
        }

        /// <summary>
        /// True only when the file is both retrieved and synced; a missing file or an inaccessible
        /// placeholder gives false.
        /// </summary>
        public bool GetFilePlaceholderExcludedState(FilePath path)
        {
            try
            {
                // Checking existence first avoids opening a placeholder for a path that is not
                // there; the catch below covers a file that vanishes between the check and the
                // open.
                if (!_fileSystem.FileExists(path))
                {
                    return false;
                }

                using var placeholder = _placeholderFactory.OpenPlaceholder(path);
                var placeholderInfo = placeholder.GetPlaceholderAttributes();
                // Both flags are required; a retrieved but unsynced file, or a synced but
                // unretrieved one, gives false.
                return placeholderInfo.HasFlag(PlaceholderAttributes.FileAttributeRetrieved) && placeholderInfo.HasFlag(PlaceholderAttributes.Synced);
            }
            catch (CloudFileApiException ex) when (ex.InnerException is FileNotFoundException or UnauthorizedAccessException)
            {
                // The path is not accessible as a placeholder. Treat as
                // "not a placeholder" so the caller can carry on.
                return false;
            }
        }

        /// <summary>
        /// True only when the folder exists and carries the folder-retrieved attribute.
        /// </summary>
        public bool GetFolderPlaceholderAlreadySyncedOnDisk(FolderPath path)
        {
            if (!_fileSystem.DirectoryExists(path))
            {
                return false; // Placeholders must exist on the file system before they are synced
            }

            // A null result means the open failed for a missing path; Dispose is then skipped by
            // using.
            using var placeholder = TryOpenFolderPlaceholder(path);
            if (placeholder is null)
            {
                return false;
            }
            var placeholderInfo = placeholder.GetPlaceholderAttributes();
            return placeholderInfo.HasFlag(PlaceholderAttributes.FolderAttributeRetrieved);
        }

        /// <summary>
        /// Returns null instead of throwing when the path disappears; any other failure propagates.
        /// </summary>
        private IPlaceholder? TryOpenFolderPlaceholder(string path)
        {
            try
            {
                return _placeholderFactory.OpenPlaceholder(path);
            }
            catch (CloudFileApiException ex) when (ex.InnerException is FileNotFoundException or DirectoryNotFoundException)
            {
                // HasReparsePoint=True but folder doesn't exist on disk (hydration failed or pending)
                return null;
            }
        }
    }
}
