/*
 * LiteDB document for one hub row in the CW subscription database, shared by every project row
 * with the same HubId.
 */
using System.Diagnostics.CodeAnalysis;

using LiteDB;

namespace Melvitia.Core.SubscriptionManager
{
    internal sealed class HubDbModel
    {
        /// <summary>
        /// LiteDB builds instances through this constructor when reading, matching parameters to
        /// stored fields by name.
        /// </summary>
        [BsonCtor]
        public HubDbModel(ObjectId dbId, string hubId, string hubName, string hubWebUrl, string collectionId)
        {
            DbId = dbId;
            HubId = hubId;
            HubName = hubName;
            HubWebUrl = hubWebUrl;
            CollectionId = collectionId;
        }

        /// <summary>
        /// Null for a new hub, so an upsert adds the row; SubscriptionManagerCWStorage passes the
        /// existing row's id to replace it instead.
        /// </summary>
        [BsonId]
        public ObjectId DbId { get; set; }

        public string HubId { get; set; }

        public string HubName { get; set; }

        public string HubWebUrl { get; set; }

        public string CollectionId { get; set; }
    }
}
