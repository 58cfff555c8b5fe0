using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;

namespace Melvitia.Core
{
    /// <summary>An opaque structure to hold pending deletes for specific items.</summary>
    internal interface IPendingDeleteTracker
    {
        /// <summary>
        /// Remembers the sync object for a path so a later lookup can find the pending delete.
        /// </summary>
        void TrackPendingDelete(IFileSystemPath path, ISyncObject syncObject);

        /// <summary>
        /// Removes the tracked entry by sync object id rather than by path.
        /// </summary>
        void UntrackPendingDeleteById(SyncObjectId uniqueId);

        void UntrackPendingDelete(IFileSystemPath path);

        /// <summary>
        /// Returns the tracked sync object for the path; the name implies no match is not an error.
        /// </summary>
        ISyncObject TryGetPendingDelete(IFileSystemPath path);
    }
}
