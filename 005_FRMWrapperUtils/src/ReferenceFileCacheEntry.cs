/*
 * Holds one cached file reference. The original name, location, library name and cloud details are
 * fixed at construction. The new name, new library name, new library path and redirection index
 * can be set later.
 */
namespace FRMWrapperUtils
{
    using FRMWrapperUtils.Contracts;

    internal sealed class ReferenceFileCacheEntry : IReferenceFileCacheEntry
    {
        public ReferenceFileCacheEntry(string originalFullFileName, bool isDatabaseRedirection, string redirectionId, int redirectionIndex,
            string originalLibraryName, string newLibraryName, string lastLocation, string resolvedPath, string storedPath, bool isCloudFile, string permanentDriveId)
        {
            OriginalFullFileName = originalFullFileName;
            IsDatabaseRedirection = isDatabaseRedirection;
            RedirectionId = redirectionId;
            RedirectionIndex = redirectionIndex;
            OriginalLibraryName = originalLibraryName;
            NewLibraryName = newLibraryName;
            LastLocation = lastLocation;
            ResolvedPath = resolvedPath;
            StoredPath = storedPath;
            IsCloudFile = isCloudFile;
            PermanentDriveId = permanentDriveId;
        }

        /// <summary>
        /// Gives the new name once one is set, else the original. For example, a null
        /// NewFullFileName returns OriginalFullFileName.
        /// </summary>
        public string FullFileName => NewFullFileName ?? OriginalFullFileName;

        public string OriginalFullFileName { get; }

        /// <summary>
        /// Stays null until a rename is recorded; a non-null value marks the entry as renamed.
        /// </summary>
        public string NewFullFileName { get; set; }

        public bool IsDatabaseRedirection { get; }

        public string RedirectionId { get; }

        /// <summary>
        /// Settable so that an index of -1 can be replaced later by the index of another entry when
        /// a new name is assigned.
        /// </summary>
        public int RedirectionIndex { get; set; }

        public string OriginalLibraryName { get; }

        public string OriginalLibraryPath { get; }

        public string NewLibraryName { get; set; }

        /// <summary>
        /// Set together with NewLibraryName when the new name lies inside a library directory, and
        /// used as the base for the new relative path.
        /// </summary>
        public string NewLibraryPath { get; set; }

        public string LastLocation { get; }

        public string ResolvedPath { get; }

        public string StoredPath { get; }

        public bool IsCloudFile { get; }

        public string PermanentDriveId { get; }
    }
}
