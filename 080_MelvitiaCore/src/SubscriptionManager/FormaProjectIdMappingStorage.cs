/*
 * Keeps one LiteDB document per CW project that links it to a Forge DM project and hub, plus an
 * optional old subscription unique id for finding the CW project from an older identifier. Every
 * public method checks IsEnabled before touching storage; IsEnabled is read once from the
 * EnableProjectSelectionWithSearch flag in the constructor. When it is false, writes do nothing,
 * lookups return null and SetOldSubscriptionUniqueId returns false. Each storage access is a
 * lambda handed to a RunWithMappingStorage helper, which passes it to the shared database with the
 * collection name, a store label and an operation phrase. SetOldSubscriptionUniqueId only updates
 * an existing record, so it must follow AddOrUpdate for the same CW project.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Diagnostics.CodeAnalysis;

using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;

using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.DependencyInjection;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.IO;

using Melvitia.RemoteFileSystem.Contracts;

using Microsoft.Extensions.Options;

using LiteDB;

namespace Melvitia.Core.SubscriptionManager
{
    /// <summary>
    /// Stores the mapping between CW project IDs and Forge DM project IDs (and parent Hub IDs)
    /// under the <c>forge_project_mapping</c> collection.
    /// </summary>
    internal sealed class FormaProjectIdMappingStorage : IFormaProjectIdMappingStorage
    {
        /// <summary>
        /// Name of the LiteDB collection in the shared subscription database; every lambda in this
        /// class runs against it.
        /// </summary>
        private const string CollectionName = "forge_project_mapping";
        private const string StoreName = "Forma project ID mapping storage";

        private readonly ISubscriptionCWDatabase _database;
        private readonly ILogger _logger;

        /// <summary>
        /// Captured once at construction, so changing the feature flag later does not affect an
        /// existing instance; false turns every method into a no-op or a null or false result.
        /// </summary>
        public bool IsEnabled { get; }

        /// <summary>
        /// Indexes are created only when the feature is enabled, so a disabled instance never opens
        /// the collection.
        /// </summary>
        public FormaProjectIdMappingStorage(
            ISubscriptionCWDatabase database,
            IValidatedFeatureFlags validatedFeatureFlags,
            ILogger logger)
        {
            Check.IsNotNull(database, nameof(database));
            Check.IsNotNull(validatedFeatureFlags, nameof(validatedFeatureFlags));
            Check.IsNotNull(logger, nameof(logger));

            _database = database;
            IsEnabled = validatedFeatureFlags.EnableProjectSelectionWithSearch;
            _logger = logger.CreateContextLogger(["FormaProjectIdMappingStorage"], null);

            if (IsEnabled)
                RunWithMappingStorage(EnsureIndexes, "initialize indexes for");
        }

        /// <summary>
        /// Upserts by CW project id. A record found for cwProjectId keeps its DbId, so the upsert
        /// replaces it instead of adding a second document for the same CW project, and the Forge
        /// DM project and hub ids are overwritten with the given values.
        /// </summary>
        public void AddOrUpdate(string cwProjectId, string forgeDmProjectId, string forgeDmHubId)
        {
            if (!IsEnabled) return;
            _logger.Log(LogType.Info, "AddOrUpdate: cwProjectId={CwProjectId} forgeDmProjectId={ForgeDmProjectId} forgeDmHubId={ForgeDmHubId}",
                cwProjectId, forgeDmProjectId, forgeDmHubId);
            RunWithMappingStorage(col =>
            {
                var existing = col.FindOne(m => m.CwProjectId == cwProjectId);
                // Any previously stored OldSubscriptionUniqueId is carried over here, so calling
                // this after SetOldSubscriptionUniqueId keeps the backward-compat link.
                var dbModel = new FormaProjectIdMappingDbModel(
                    dbId: existing?.DbId,
                    cwProjectId: cwProjectId,
                    forgeDmProjectId: forgeDmProjectId,
                    forgeDmHubId: forgeDmHubId,
                    oldSubscriptionUniqueId: existing?.OldSubscriptionUniqueId);
                // Upsert replaces the document whose id matches existing?.DbId; with no earlier
                // record that id is null and the document is added as new.
                col.Upsert(dbModel);
            }, "add or update mapping in");
        }

        /// <summary>
        /// Maps a CW project id to its Forge DM project id; returns null when disabled, when no
        /// record matches, or when the matching record holds no Forge id.
        /// </summary>
        public string TryGetForgeDmProjectId(string cwProjectId)
        {
            if (!IsEnabled) return null;
            var result = RunWithMappingStorage(col =>
                col.FindOne(m => m.CwProjectId == cwProjectId)?.ForgeDmProjectId, "read from");
            _logger.Log(LogType.Trace, "TryGetForgeDmProjectId: cwProjectId={CwProjectId} result={Result}",
                cwProjectId, result ?? "null");
            return result;
        }

        /// <summary>
        /// Reverse lookup by Forge DM project id. AddOrUpdate keys records by CW id only, so two CW
        /// projects can share a Forge id, and FindOne then returns just one of them.
        /// </summary>
        public string TryGetCwProjectId(string forgeDmProjectId)
        {
            if (!IsEnabled) return null;
            var result = RunWithMappingStorage(col =>
                col.FindOne(m => m.ForgeDmProjectId == forgeDmProjectId)?.CwProjectId, "read from");
            _logger.Log(LogType.Trace, "TryGetCwProjectId: forgeDmProjectId={ForgeDmProjectId} result={Result}",
                forgeDmProjectId, result ?? "null");
            return result;
        }

        /// <summary>
        /// Keyed by the Forge DM project id, not the CW id;
        /// SubscriptionManagerCWStorage.ResolveForgeDmIds first resolves the Forge project id and
        /// then calls this.
        /// </summary>
        public string TryGetForgeDmHubId(string forgeDmProjectId)
        {
            if (!IsEnabled) return null;
            var result = RunWithMappingStorage(col =>
                col.FindOne(m => m.ForgeDmProjectId == forgeDmProjectId)?.ForgeDmHubId, "read from");
            _logger.Log(LogType.Trace, "TryGetForgeDmHubId: forgeDmProjectId={ForgeDmProjectId} result={Result}",
                forgeDmProjectId, result ?? "null");
            return result;
        }

        /// <summary>
        /// Attaches the old subscription unique id to an existing mapping so that
        /// TryGetCwProjectIdByOldUniqueId can find it. The argument checks run before the IsEnabled
        /// test, so blank arguments are checked even when the feature is off. Returns true only
        /// when a record existed and was updated.
        /// </summary>
        public bool SetOldSubscriptionUniqueId(string cwProjectId, string oldSubscriptionUniqueId)
        {
            Check.IsNotNullOrWhitespace(cwProjectId, nameof(cwProjectId));
            Check.IsNotNullOrWhitespace(oldSubscriptionUniqueId, nameof(oldSubscriptionUniqueId));
            if (!IsEnabled) return false;

            _logger.Log(LogType.Info, "SetOldSubscriptionUniqueId: cwProjectId={CwProjectId} oldSubscriptionUniqueId={OldUniqueId}",
                cwProjectId, oldSubscriptionUniqueId);
            return RunWithMappingStorage(col =>
            {
                var existing = col.FindOne(m => m.CwProjectId == cwProjectId);
                // No record is created here: without a prior AddOrUpdate for this CW project the
                // link is not stored and false is returned.
                if (existing == null)
                {
                    _logger.Log(LogType.Error, "SetOldSubscriptionUniqueId: no mapping record found for CW project {CwProjectId} " +
                        "— backward-compat unsubscribe lookup will not work for this project", cwProjectId);
                    return false;
                }

                // Rebuilds the record from its existing fields so that only
                // OldSubscriptionUniqueId changes; a second call overwrites the previously stored
                // old id.
                var dbModel = new FormaProjectIdMappingDbModel(
                    dbId: existing.DbId,
                    cwProjectId: existing.CwProjectId,
                    forgeDmProjectId: existing.ForgeDmProjectId,
                    forgeDmHubId: existing.ForgeDmHubId,
                    oldSubscriptionUniqueId: oldSubscriptionUniqueId);
                col.Update(dbModel);
                return true;
            }, "update mapping in");
        }

        /// <summary>
        /// Finds the CW project whose stored old subscription unique id equals the argument, using
        /// the index created in EnsureIndexes; null when none matches or the feature is off.
        /// </summary>
        public string TryGetCwProjectIdByOldUniqueId(string oldSubscriptionUniqueId)
        {
            Check.IsNotNullOrWhitespace(oldSubscriptionUniqueId, nameof(oldSubscriptionUniqueId));
            if (!IsEnabled) return null;

            var result = RunWithMappingStorage(col =>
                col.FindOne(m => m.OldSubscriptionUniqueId == oldSubscriptionUniqueId)?.CwProjectId, "read from");
            _logger.Log(LogType.Info, "TryGetCwProjectIdByOldUniqueId: oldUniqueId={OldUniqueId} result={Result}",
                oldSubscriptionUniqueId, result ?? "null");
            return result;
        }

        /// <summary>
        /// Removes every record for the CW project and logs how many were removed; an unknown id
        /// removes zero and is not treated as an error. SubscriptionManagerCWStorage.DeleteCore
        /// calls this whenever a subscription is deleted.
        /// </summary>
        public void Delete(string cwProjectId)
        {
            Check.IsNotNullOrWhitespace(cwProjectId, nameof(cwProjectId));
            if (!IsEnabled) return;

            var entriesRemoved = RunWithMappingStorage(col =>
                col.DeleteMany(m => m.CwProjectId == cwProjectId), "delete mapping from");
            _logger.Log(LogType.Info, "Delete: cwProjectId={CwProjectId} entriesRemoved={EntriesRemoved}",
                cwProjectId, entriesRemoved.ToString());
        }

        /// <summary>
        /// One index per lookup key used by the methods above; EnsureIndex leaves an existing index
        /// in place, so running this on every construction does not rebuild it.
        /// </summary>
        private static void EnsureIndexes(ILiteCollection<FormaProjectIdMappingDbModel> col)
        {
            col.EnsureIndex(x => x.CwProjectId);
            col.EnsureIndex(x => x.ForgeDmProjectId);
            col.EnsureIndex(x => x.OldSubscriptionUniqueId);
        }

        /// <summary>
        /// Variant for work that returns nothing; it differs from the overload below only in the
        /// lambda's return type.
        /// </summary>
        private void RunWithMappingStorage(
            Action<ILiteCollection<FormaProjectIdMappingDbModel>> work,
            string operationClause)
        {
            _database.RunWithCollection<FormaProjectIdMappingDbModel>(
                CollectionName,
                work,
                operationClause,
                StoreName);
        }

        /// <summary>
        /// Value-returning variant, used by every lookup and also by SetOldSubscriptionUniqueId and
        /// by Delete for the DeleteMany count.
        /// </summary>
        private TResult RunWithMappingStorage<TResult>(
            Func<ILiteCollection<FormaProjectIdMappingDbModel>, TResult> work,
            string operationClause)
        {
            return _database.RunWithCollection(
                CollectionName,
                work,
                operationClause,
                StoreName);
        }
    }
}
