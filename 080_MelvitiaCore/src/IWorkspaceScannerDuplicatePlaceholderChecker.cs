using Melvitia.Common.Contracts.Interfaces;
using Melvitia.FileSystem.Common.Contracts;
using System;
using System.Collections.Generic;

namespace Melvitia.Core
{
    /// <summary>
    /// Finds placeholders that collide with database entries during a scan. Each duplicate goes to
    /// the callback as an id plus two entities, and the callback decides how to resolve it.
    /// </summary>
    internal interface IWorkspaceScannerDuplicatePlaceholderChecker
    {
        /// <summary>
        /// - Logic moved from Scanner.GetRcsVfsPlaceholders and Scanner.DeleteSubTree and Scanner.
        /// - This is part of the GatherDbChanges logic after the vfs placeholders are retrieved.
        /// - It could be that somethings are expected to be removed during the database comparison that happens within FullScan.
        /// However our current implementation will only remove dirty placeholders and things that are not dirty will remain in db
        /// </summary>
        /// <param name="scanType">Type of scan being performed (full or partial scan).</param>
        /// <param name="workspaceIdsToEntities">Dictionary of placeholder ids mapped to the placeholders with that id.</param>
        /// <param name="collections">The database collections being populated to make adjustments to.</param>
        /// <param name="onDuplicateFound">Function to invoke if a duplicate is found to be resolved.</param>
        void CheckForDuplicatesAtDatabaseLocations(IWorkspaceScannerAnalyticsData.WorkspaceScanType scanType, Dictionary<SyncObjectId, IWorkspaceGatheredEntity> workspaceIdsToEntities, WorkspaceScannerDatabaseCollections collections, Action<SyncObjectId, IWorkspaceGatheredEntity, IWorkspaceGatheredEntity> onDuplicateFound);

    }
}
