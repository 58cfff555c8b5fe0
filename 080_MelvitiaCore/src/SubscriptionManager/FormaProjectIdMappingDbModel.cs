using LiteDB;
using System.Linq;

namespace Melvitia.Core.SubscriptionManager
{
    /// <summary>
    /// Defination for mapping between forma cw projectid to formadm projectId and hubId.
    /// </summary>
    internal sealed class FormaProjectIdMappingDbModel
    {
        /// <summary>
        /// LiteDB rebuilds existing records through this constructor; OldSubscriptionUniqueId is
        /// optional so records without that field still load as null.
        /// </summary>
        [BsonCtor]
        public FormaProjectIdMappingDbModel(ObjectId dbId, string cwProjectId, string forgeDmProjectId, string forgeDmHubId, string? oldSubscriptionUniqueId = null)
        {
            DbId = dbId;
            CwProjectId = cwProjectId;
            ForgeDmProjectId = forgeDmProjectId;
            ForgeDmHubId = forgeDmHubId;
            OldSubscriptionUniqueId = oldSubscriptionUniqueId;
        }

        /// <summary>
        /// Database document ID
        /// </summary>
        [BsonId]
        public ObjectId DbId { get; set; }

        /// <summary>
        /// Forma project id from CW.
        /// </summary>
        public string CwProjectId { get; init; }

        /// <summary>
        /// Forma project id from forge.
        /// </summary>
        public string ForgeDmProjectId { get; init; }

        /// <summary>
        /// Forma hub id from forge.
        /// </summary>
        public string ForgeDmHubId { get; init; }

        /// <summary>
        /// formadm subscription unique id with the old id format {cwProjectId}.
        /// </summary>
        public string? OldSubscriptionUniqueId { get; init; }
    }
}
