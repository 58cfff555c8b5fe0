using Melvitia.Core.ConflictManagement.ConflictResolutions;
using SyncEngine.Model;

namespace Melvitia.Core.ConflictManagement
{
    /// <summary>
    /// Interface for the conflict resolver.
    /// </summary>
    internal interface IConflictResolver
    {
        /// <summary>
        /// Generates a conflict resolution object that contains all available resolution options.
        /// </summary>
        /// <param name="conflict">The diff conflict.</param>
        /// <returns>Conflict resolution containing resolution options.</returns>
        ConflictResolution GetResolutions(DiffConflict conflict);
    }
}
