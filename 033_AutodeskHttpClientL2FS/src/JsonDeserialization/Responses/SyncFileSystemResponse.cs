/*
 * Holds one page of a file system sync: current items, deleted ids, a token for the next page, and
 * three status flags.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses
{
    internal class SyncFileSystemResponse
    {
        /// <summary>
        /// No argument is checked, so Items and Deleted are null when the JSON lacks "current" or
        /// "deleted". Missing flags arrive as false.
        /// </summary>
        public SyncFileSystemResponse(
            ICollection<SyncItem> items,
            ICollection<TypedItemId> deleted,
            string nextSyncToken,
            bool moreData,
            bool clearLocalData,
            bool indexComplete
        )
        {
            Items = items;
            Deleted = deleted;
            NextSyncToken = nextSyncToken;
            MoreData = moreData;
            ClearLocalData = clearLocalData;
            IndexComplete = indexComplete;
        }

        /// <summary>
        /// The JSON key is "current", not "items".
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("current")]
        public ICollection<SyncItem> Items { get; }

        public ICollection<TypedItemId> Deleted { get; }

        public string NextSyncToken { get; }

        public bool MoreData { get; }

        public bool ClearLocalData { get; }

        public bool IndexComplete { get; }
    }
}
