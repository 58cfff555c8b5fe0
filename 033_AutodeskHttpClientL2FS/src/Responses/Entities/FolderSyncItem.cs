/*
 * A folder result that adds no fields to SyncItem. Both constructors pass everything straight to
 * the base, so only its type tells a folder apart from a FileSyncItem.
 */
using System;
using Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    /// <summary>
    /// Returned as response to various api calls.
    /// </summary>
    public class FolderSyncItem : SyncItem
    {
        internal FolderSyncItem( JsonDeserialization.Responses.Entities.SyncItem src )
            : base( src )
        { }
        /// <summary>
        /// Builds a folder from separate values without a JSON source; the path array and
        /// components are stored as given.
        /// </summary>
        internal FolderSyncItem( string               name,
                                 string               id,
                                 string               parentFolderId,
                                 PathComponent[]      path,
                                 DateTimeOffset       createdDate,
                                 DateTimeOffset       lastModifiedDate,
                                 SyncComponents       components )
            : base( name,
                    id,
                    parentFolderId,
                    path,
                    createdDate,
                    lastModifiedDate,
                    components )
        { }
        #region Public API
        #endregion
    }
}
