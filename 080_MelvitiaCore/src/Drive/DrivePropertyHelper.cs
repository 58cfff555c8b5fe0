/*
 * Maps a file's on-disk and remote-sync flags to the text shown as its local state.
 */
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;


namespace Melvitia.Core.Drive
{
    /// <summary>
    ///     Provides functionality to create common drive properties.
    /// </summary>
    internal static class DrivePropertyHelper
    {
        #region Public members
        /// <summary>
        /// These are literal display values returned as they stand, not resource lookups.
        /// </summary>
        private const string LocalStatePropertyValueCached = "Cached";
        private const string LocalStatePropertyValueNew = "New";
        private const string LocalStatePropertyValueNotCached = "Not cached";
        private const string LocalStatePropertyValueNotApplicable = "Not applicable";

        /// <summary>
        /// Folders always get an empty string. For files, the two flags pick one of four values: on
        /// disk only gives New, on disk and synced gives Cached, synced only gives Not cached, and
        /// neither gives Not applicable.
        /// </summary>
        public static string SyncStatusToLocalStateString(IFileSystemObjectExtendedInformation extendedInfo, IFileSystemItemStatus status)
        {
            if (extendedInfo.IsFolder)
            {
                return string.Empty;
            }

            if (status.OnDisk && !status.SyncedRemotely)
            {
                return LocalStatePropertyValueNew;
            }

            if (status.OnDisk && status.SyncedRemotely)
            {
                return LocalStatePropertyValueCached;
            }

            if (!status.OnDisk && status.SyncedRemotely)
            {
                return LocalStatePropertyValueNotCached;
            }

            return LocalStatePropertyValueNotApplicable;
        }
        #endregion
    }
}
