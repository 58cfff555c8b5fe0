using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core
{
    /// <summary>
    /// Service used to archive any duplicates discovered during workspace scanning.
    /// </summary>
    internal interface IWorkspaceScannerDuplicateArchiver
    {
        /// <summary>
        /// Archives an entity that was determined to be a duplicate.
        /// </summary>
        /// <param name="entity">The entity that is being archived.</param>
        void ArchiveEntity(IWorkspaceGatheredEntity entity);
    }
}
