using LiteDB;


using BsonIdAttribute = LiteDB.BsonIdAttribute;

namespace Melvitia.Core.SubscriptionManager
{
    /// <summary>
    /// One stored mapping record. LiteDB builds it through the BsonCtor constructor, so the
    /// constructor parameter names must keep matching the stored field names.
    /// </summary>
    internal sealed class AccDocsProjectIdMappingDbModel
    {
        /// <summary>
        /// Create a new project ID mapping model
        /// </summary>
        /// <param name="dbId">DB reference</param>
        /// <param name="cwProjectId">The CloudWorks project ID</param>
        /// <param name="forgeDmProjectId">The Forge Design Management (ACC Docs) project ID</param>
        /// <param name="forgeDmHubId">The Forge Design Management (ACC Docs) hub ID</param>
        [BsonCtor]
        public AccDocsProjectIdMappingDbModel(ObjectId dbId, string cwProjectId, string forgeDmProjectId, string forgeDmHubId)
        {
            // DbId may be null for a record not yet stored; the collection fills it in on insert.
            DbId = dbId;
            CwProjectId = cwProjectId;
            ForgeDmProjectId = forgeDmProjectId;
            ForgeDmHubId = forgeDmHubId;
        }

        /// <summary>
        /// DB Id
        /// </summary>
        [BsonId]
        public ObjectId DbId { get; set; }

        /// <summary>
        /// The CloudWorks project ID
        /// </summary>
        public string CwProjectId { get; init; }

        /// <summary>
        /// The Forge Design Management (ACC Docs) project ID
        /// </summary>
        public string ForgeDmProjectId { get; init; }

        /// <summary>
        /// The Forge Design Management (ACC Docs) hub ID
        /// </summary>
        public string ForgeDmHubId { get; init; }
    }
}
