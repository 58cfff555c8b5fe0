using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model.Store;
using SyncEngine.Scanning;
using System;

namespace Melvitia.Core
{
    /// <summary>
    /// Service used for detecting duplicates during workspace scanning.
    /// </summary>
    /// <remarks>
    /// Used both when scanning the cloud directory (e.g. workspace directory) and when
    /// scanning the local database.
    /// </remarks>
    internal interface IWorkspaceScannerDuplicateHandler
    {
        /// <summary>
        /// Compares workspace entities to determine if an incoming entity should replace the existing one.
        /// </summary>
        /// <param name="existingEntity">The existing entity at a path.</param>
        /// <param name="incomingEntity">The entity that may replace the existing entity.</param>
        /// <param name="checkIfPathExistsInDatabase">Function used to determine if the given path exists in the current set of database paths.</param>
        /// <returns>Information on how to handle the duplicate.</returns>
        WorkspaceEntityComparisonResult CompareWorkspaceEntities(IWorkspaceGatheredEntity existingEntity, IWorkspaceGatheredEntity incomingEntity, Func<FileSystemPath, bool> checkIfPathExistsInDatabase);

        /// <summary>
        /// Removes the specified duplicate workspace items.
        /// </summary>
        /// <param name="duplicateWorkspaceItemsToRemove">The duplicate workspace items to remove.</param>
        void RemoveDuplicateWorkspaceItems(System.Collections.Generic.IEnumerable<DuplicateToRemove> duplicateWorkspaceItemsToRemove);
    
        /// <summary>
        /// Adds an item to database collections so long as there are no duplicates at the specified path.
        /// </summary>
        /// <param name="dbCollections">The local database collections.</param>
        /// <param name="path">the path of the sync store object.</param>
        /// <param name="syncStoreObject">The item information (hash, id).</param>
        /// <param name="treeItem">The tree item.</param>
        void AddToDbCollectionsWithDuplicateResolution(IWorkspaceScannerDatabaseCollections dbCollections, string path, ISyncStoreObject syncStoreObject, SyncStoreTree.TreeItem treeItem);
    }
}
