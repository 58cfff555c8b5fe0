/*
 * Stores mappings from CloudWorks project IDs to ACC Docs project and hub IDs in a LiteDB
 * collection at the configured database location, gated by a feature flag read once in the
 * constructor. When the flag is off, the database is never opened: writes return at once and
 * lookups return null. Writes are keyed by CloudWorks project ID, and the lookups chain: a
 * CloudWorks ID yields an ACC project ID, which then yields its hub ID. Each operation opens and
 * disposes its own connection through the factory.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;

using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.DependencyInjection;
using Melvitia.LiteDatabase;
using Melvitia.LiteDatabase.Contracts.Exceptions;
using Melvitia.RemoteFileSystem.Contracts;

using LiteDB;


namespace Melvitia.Core.SubscriptionManager
{
    /// <summary>
    /// Implements storage for ACC Docs Projects ID mappings using LiteDb.
    /// </summary>
    internal sealed class AccDocsProjectIdMappingStorage : IAccDocsProjectIdMappingStorage
    {
        /// <summary>
        /// Every method reads and writes this one collection, so renaming it leaves previously
        /// stored mappings unreachable.
        /// </summary>
        private const string CollectionName = "forge_project_mapping";
        private readonly string _databaseLocation;
        private readonly ILiteDatabaseFactory _databaseFactory;

        /// <summary>
        /// Whether this storage is enabled and should be used. When disabled, all public methods do nothing.
        /// </summary>
        public bool IsEnabled { get; }

        /// <summary>
        /// Ctor
        /// </summary>
        public AccDocsProjectIdMappingStorage(ILiteDatabaseFactory databaseFactory, ISubscriptionManagerCWStorageOptions options, IValidatedFeatureFlags validatedFeatureFlags)
        {
            databaseFactory.IsNotNull(nameof(databaseFactory));
            options.IsNotNull(nameof(options));
            validatedFeatureFlags.IsNotNull(nameof(validatedFeatureFlags));
            _databaseFactory = databaseFactory;
            _databaseLocation = options.DatabaseLocation.Value;
            // Read only here, so a flag change takes effect only for storage instances created
            // afterwards.
            IsEnabled = validatedFeatureFlags.EnableProjectSelectionWithSearch;
            _databaseLocation.IsNotNullOrWhitespace(nameof(_databaseLocation));

            if (IsEnabled)
            {
                // Indexes are created only when enabled, matching the fields that the two lookups
                // filter on.
                EnsureIndex();
            }
        }

        /// <summary>
        /// Update existing ACC project mapping or add a new one
        /// </summary>
        /// <param name="cwProjectId">Project identifier in CloudWorks</param>
        /// <param name="forgeDmProjectId">Project identifier in Acc Docs</param>
        /// <param name="forgeDmHubId">Hub Id</param>
        public void AddOrUpdate(string cwProjectId, string forgeDmProjectId, string forgeDmHubId)
        {
            if (!IsEnabled)
            {
                return;
            }

            // A fresh database is opened per call and disposed at the end of the block, so no
            // connection is held between calls.
            using (var db = ConnectDB())
            {
                var col = db.GetCollection<AccDocsProjectIdMappingDbModel>(CollectionName, BsonAutoId.ObjectId);
                // The lookup by CloudWorks ID decides whether this call replaces a record or adds
                // one.
                var existing = col.FindOne(m => m.CwProjectId == cwProjectId);
                // Reusing the found record's id makes Upsert overwrite that record in place; with
                // no match the id is null and the mapping is stored as a new document.
                var updated = new AccDocsProjectIdMappingDbModel(
                    existing?.DbId,
                    cwProjectId,
                    forgeDmProjectId,
                    forgeDmHubId);
                col.Upsert(updated);
            }
        }

        /// <inheritdoc />
        public string TryGetForgeDmProjectId(string cwProjectId)
        {
            if (!IsEnabled)
            {
                return null;
            }

            using (var db = ConnectDB())
            {
                var col = db.GetCollection<AccDocsProjectIdMappingDbModel>(CollectionName, BsonAutoId.ObjectId);
                var existing = col.FindOne(m => m.CwProjectId == cwProjectId);
                // Returns null both when no mapping exists for the CloudWorks ID and when storage
                // is disabled.
                return existing?.ForgeDmProjectId;
            }
        }

        /// <inheritdoc />
        public string TryGetForgeDmHubId(string forgeDmProjectId)
        {
            if (!IsEnabled)
            {
                return null;
            }

            using (var db = ConnectDB())
            {
                var col = db.GetCollection<AccDocsProjectIdMappingDbModel>(CollectionName, BsonAutoId.ObjectId);
                // Searches by ACC project ID rather than CloudWorks ID; if several records share
                // it, FindOne returns just one of them.
                var existing = col.FindOne(m => m.ForgeDmProjectId == forgeDmProjectId);
                return existing?.ForgeDmHubId;
            }
        }

        private void EnsureIndex()
        {
            using (var db = ConnectDB())
            {
                var col = db.GetCollection<AccDocsProjectIdMappingDbModel>(CollectionName, BsonAutoId.ObjectId);
                col.EnsureIndex(x => x.CwProjectId);
                col.EnsureIndex(x => x.ForgeDmProjectId);
            }
        }

        private ILiteDatabase ConnectDB()
        {
            return _databaseFactory.CreateLiteDatabaseForLocation(_databaseLocation);
        }
    }
}
