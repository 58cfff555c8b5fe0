using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;

namespace SyncEngine.Model
{
    /// <summary>
    /// Unknown is pinned to 99, so new kinds can be added below it without changing its stored
    /// value.
    /// </summary>
    public enum ConflictType
    {
        // Renames conflict with other renames.
        Name,

        // The server object has been deleted we can't update it.
        RemoteDelete,

        // The local object has been deleted we can't integrate updates.
        LocalDelete,

        // The local and remote moved the object to 2 different locations.
        MoveRename,

        // Whether content or metadata has been updated.
        Update,

        Unknown = 99,
    }

    /// <summary>
    /// A change to one sync object at a relative path.
    /// </summary>
    public interface IDiffRecord
    {
        DiffObject Object { get; }

        RelativePath Path { get; }

        bool IsFileOperation { get; }

        int ConflictResolutionPriority { get; }

        ILocalChange LocalChanges { get; }
    }

    /// <summary>
    /// A diff record with additional conflict context
    /// </summary>
    public interface IDiffConflict
    {
        /// <summary>
        /// Gets the change on the local version
        /// </summary>
        IDiffRecord Local { get; }
        
        /// <summary>
        /// Gets the change from the remote that caused the conflict
        /// </summary>
        IDiffRecord Remote { get; }
        
        /// <summary>
        /// Gets the reason for the conflict
        /// </summary>
        ConflictType ConflictType { get; }

        /// <summary>
        /// Gets a list of dependent conflicts for this conflict
        /// </summary>
        IEnumerable<DiffConflict> DependentConflicts { get; }
    }
}
