using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Persistence;
using Melvitia.LiteDatabase;
using LiteDB;
using Microsoft.Extensions.Options;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core.JobErrorManager.Persistence
{
    /// <summary>
    /// Manages the persisting of <see cref="JobFailureDetails"/> to a database.
    /// </summary>
    internal sealed class JobErrorManagerStorage : LiteDbDirectConnectionBase, IJobErrorManagerStorage
    {
        /// <summary>
        /// Every query, upsert and delete in this class goes through this one collection, so
        /// renaming it leaves existing rows unreachable.
        /// </summary>
        private const string TableName = "job_errors";

        /// <summary>
        /// Initializes a new instance of the <see cref="JobErrorManagerStorage"/> class.
        /// </summary>
        /// <param name="databaseFactory">The class for creating new instances of <see cref="LiteDatabase.ILiteDatabase"/>.</param>
        /// <param name="options">Signs into the structural details of this storage.</param>
        /// <param name="fileSystem">Signs into physical mounts of the system.</param>
        /// <param name="logger">Signs into any logging reports done by the system.</param>
        public JobErrorManagerStorage(
            ILiteDatabaseFactory databaseFactory,
            IOptions<JobErrorManagerStorageOptions> options,
            IFileSystem fileSystem,
            ILogger logger)
            : base(
                databaseFactory,
                options.Value.DatabaseLocation.Value,
                fileSystem,
                logger)
        {
        }

        /// <inheritdoc />
        protected override void InitializeDatabase(ILiteDatabase db)
            => GetCollection(db).EnsureIndex(x => x.JobValueId, unique: false);

        /// <inheritdoc />
        public bool Exists(Guid uniqueId) => RunWithJobErrorManagerStorage(
                collection => collection.Query().Where(j => j.JobUniqueId == uniqueId).Exists(),
                "check job error existence by unique id in");

        /// <inheritdoc />
        public bool Exists(JobValueId valueId) => Exists(valueId, JobErrorFilter.All);

        /// <inheritdoc />
        public bool Exists(JobValueId valueId, JobErrorFilter filter) => RunWithJobErrorManagerStorage(
                collection =>
                {
                    // Any filter value other than the two retry states counts every row for the
                    // value id, the same as JobErrorFilter.All.
                    switch (filter)
                    {
                        case JobErrorFilter.MarkedForRetry:
                            return collection.Query().Where(j => j.JobValueId == valueId.Value && j.MarkedForRetry).Exists();
                        case JobErrorFilter.NotMarkedForRetry:
                            return collection.Query().Where(j => j.JobValueId == valueId.Value && !j.MarkedForRetry).Exists();
                        default:
                            return collection.Query().Where(j => j.JobValueId == valueId.Value).Exists();
                    }
                },
                "check job error existence by value id in");

        /// <inheritdoc />
        public bool AddOrUpdate(IJobFailureDetails jobError) => RunWithJobErrorManagerStorage(
                collection =>
                {
                    // The entity is built from the incoming details, so a new row starts with an
                    // empty DbId until the lookup below copies one in.
                    JobErrorEntity jobErrorRow = new JobErrorEntity(jobError);
                    // Rows are matched on JobValueId, not JobUniqueId, so a later failure of the
                    // same value id replaces the earlier row instead of adding a second one.
                    JobErrorEntity findJobErrorRow = collection.FindOne(j =>
                        j.JobValueId == jobError.JobValueId.Value);
                    if (findJobErrorRow != null)
                    {
                        // Reusing the stored DbId makes the upsert overwrite the existing row;
                        // without it a duplicate row for the same value id would be inserted.
                        jobErrorRow.DbId = findJobErrorRow.DbId;
                    }

                    // LiteDB's Upsert returns true only when it inserted, so an overwrite of an
                    // existing row reports false.
                    return collection.Upsert(jobErrorRow);
                },
                "add or update job error in");

        /// <inheritdoc />
        public bool Remove(Guid uniqueId) => RunWithJobErrorManagerStorage(
                collection =>
                {
                    // The matches are copied to a list before any delete, so the collection is not
                    // changed while it is being read.
                    var jobs = collection.Find(j => j.JobUniqueId == uniqueId).ToList();
                    foreach (var jobToDelete in jobs)
                    {
                        collection.Delete(jobToDelete.DbId);
                    }

                    // True when at least one row was deleted; an id with no rows gives false and
                    // is not an error.
                    return jobs.Any();
                },
                "remove job errors by unique id from");

        /// <inheritdoc />
        public bool Remove(JobValueId valueId) => RunWithJobErrorManagerStorage(
                c => Remove(valueId, c),
                "remove job error by value id from");

        /// <inheritdoc />
        public int Remove(IEnumerable<JobValueId> valueIds) => RunWithJobErrorManagerStorage(
                collection => valueIds.Count(valueId => Remove(valueId, collection)),
                "remove job errors by value ids from");

        /// <inheritdoc />
        public int Remove(JobFamily jobFamily) => RunWithJobErrorManagerStorage(
                c => c.DeleteMany(j => j.JobFamily == jobFamily),
                "remove job errors by job family from");

        /// <inheritdoc />
        public bool MarkForRetry(JobValueId valueId) => RunWithJobErrorManagerStorage(
                collection =>
                {
                    // Only the first row for the value id is flagged, which is enough while
                    // AddOrUpdate keeps one row per value id.
                    JobErrorEntity jobErrorRow = collection.FindOne(j => j.JobValueId == valueId.Value);
                    if (jobErrorRow != null)
                    {
                        jobErrorRow.MarkedForRetry = true;
                        return collection.Update(jobErrorRow);
                    }

                    // No row for the value id gives false and writes nothing.
                    return false;
                },
                "mark job error for retry in");

        /// <inheritdoc />
        public IReadOnlyList<JobFailureDetails> GetAllErrors(JobFamily jobFamily)
                => RunWithJobErrorManagerStorage(
                    collection =>
                    {
                        // The rows are read into a list first, so sorting and mapping happen after
                        // the query has finished.
                        var jobs = collection.Find(j => j.JobFamily == jobFamily).ToList();
                        var jobFailureDetails = new List<JobFailureDetails>();
                        // Newest failures come first; ToJobFailureDetails also fills in the naming
                        // compliance type for older rows.
                        jobFailureDetails.AddRange(jobs.Select(j => j.ToJobFailureDetails())
                                                     .OrderByDescending(j => j.CreationDateTime));
                        return jobFailureDetails.AsReadOnly();
                    },
                    "read job errors from");

        /// <inheritdoc />
        public JobFailureDetails GetErrorOrDefault(JobValueId jobValueId)
                => RunWithJobErrorManagerStorage(
                    collection => collection.FindOne(j => j.JobValueId == jobValueId.Value)?.ToJobFailureDetails(),
                    "read job error from");

        /// <inheritdoc />
        public IReadOnlyCollection<JobValueId> GetAllValueIds(JobFamily jobFamily)
                => RunWithJobErrorManagerStorage(
                    collection =>
                    {
                        var jobValueIds = new List<JobValueId>();
                        // The value ids are projected in the query, so only that column is read
                        // rather than whole entities.
                        jobValueIds.AddRange(collection.Query().Where(j => j.JobFamily == jobFamily)
                                                                    .Select(j => j.JobValueId).ToEnumerable()
                                                                    .Select(s => new JobValueId(s)));
                        return jobValueIds.AsReadOnly();
                    },
                    "read job error value ids from");

        /// <inheritdoc />
        public int Count() => RunWithJobErrorManagerStorage(
            c => c.Count(),
            "count job errors in");

        /// <inheritdoc />
        public int Count(SeverityLevel severity) => RunWithJobErrorManagerStorage(
                collection => collection.Query().Where(j => j.SeverityLevel == severity).Count(),
                "count job errors of severity in");

        /// <inheritdoc />
        public int Clear() => RunWithJobErrorManagerStorage(
            c => c.DeleteAll(),
            "clear");

        /// <inheritdoc />
        public IReadOnlyCollection<JobValueId> GetAllValueIdsToRetry(JobFamily jobFamily)
                => GetAllValueIdsToRetry(jobFamily, DateTime.Now);

        /// <inheritdoc />
        public IReadOnlyCollection<JobValueId> GetAllValueIdsToRetry(JobFamily jobFamily, DateTime startTime)
                => RunWithJobErrorManagerStorage(
                    collection =>
                    {
                        var jobValueIds = new List<JobValueId>();
                        // The comparison is strict, so a job whose auto retry time equals
                        // startTime is left for a later pass.
                        jobValueIds.AddRange(collection.Query().Where(j => j.JobFamily == jobFamily && j.AutoRetryDateTime < startTime)
                                                                    .Select(j => j.JobValueId).ToEnumerable()
                                                                    .Select(s => new JobValueId(s)));
                        return jobValueIds.AsReadOnly();
                    },
                    "read job error value ids for retry from");

        /// <summary>
        /// A new connection is opened for each operation and handed to the base class, which runs
        /// the work with it.
        /// </summary>
        private ILiteCollection<JobErrorEntity> GetTrackedCollection() => GetCollection(ConnectDb());

        /// <summary>
        /// This takes the caller's collection, so the batch Remove runs every delete through one
        /// connection instead of one per value id.
        /// </summary>
        private static bool Remove(JobValueId valueId, ILiteCollection<JobErrorEntity> collection)
        {
            var jobs = collection.Find(j => j.JobValueId == valueId.Value).ToList();
            foreach (var jobToDelete in jobs)
            {
                collection.Delete(jobToDelete.DbId);
            }

            // True when at least one row was deleted for the value id.
            return jobs.Any();
        }

        private static ILiteCollection<JobErrorEntity> GetCollection(ILiteDatabase db)
            => db.GetCollection<JobErrorEntity>(TableName);

        /// <summary>
        /// operationClause and the storage name are passed to the base class to describe the
        /// operation.
        /// </summary>
        private TResult RunWithJobErrorManagerStorage<TResult>(
            Func<ILiteCollection<JobErrorEntity>, TResult> work,
            string operationClause) => RunWithCollection(
            GetTrackedCollection,
            work,
            operationClause,
            "job error manager storage");

        /// <summary>
        /// Represents an error object used by this storage.
        /// </summary>
        private sealed class JobErrorEntity
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="JobErrorEntity"/> class.
            /// </summary>
            public JobErrorEntity()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="JobErrorEntity"/> class.
            /// </summary>
            /// <param name="jobError">Signs into an existing Job in the system.</param>
            public JobErrorEntity(IJobFailureDetails jobError)
            {
                // Each field is copied from the interface; the value id is stored as its string
                // value so it can be indexed and compared in queries.
                Message = jobError.Message;
                LearnMoreUrl = jobError.LearnMoreUrl;
                RetryOption = jobError.RetryOption;
                RetryDuration = jobError.RetryDuration;
                JobUniqueId = jobError.JobUniqueId;
                JobValueId = jobError.JobValueId.Value;
                CreationDateTime = jobError.CreationDateTime;
                AutoRetryDateTime = jobError.AutoRetryDateTime;
                MarkedForRetry = jobError.MarkedForRetry;
                SupportDiagnostics = jobError.SupportDiagnostics;
                JobFamily = jobError.JobFamily;
                SeverityLevel = jobError.SeverityLevel;
                // The naming flag and the compliance type are both stored, so rows that only set
                // the flag can still be read back.
                IsIsoNameNonCompliant = jobError.IsIsoNonCompliant;
                IsoNonComplianceType = jobError.IsoNonComplianceType;
            }

            /// <summary>
            /// Gets or sets the Internal job key.
            /// </summary>
            /// <value>
            /// The database ID.
            /// </value>
            [BsonId]
            public ObjectId DbId { get; set; }

            /// <summary>
            /// Gets or sets the Error message.
            /// </summary>
            /// <value>
            /// The error message.
            /// </value>
            public string Message { get; set; } = string.Empty;

            /// <summary>
            /// Gets or sets the Help URL.
            /// </summary>
            /// <value>
            /// The learn more URL.
            /// </value>
            public string LearnMoreUrl { get; set; }

            /// <summary>
            /// Gets or sets the Option to Retry.
            /// </summary>
            /// <value>
            /// The retry option.
            /// </value>
            public RetryOption RetryOption { get; set; }

            /// <summary>
            /// Gets or sets the retry duration in case RetryOption is set to TryAfterDuration
            /// </summary>
            /// <value>
            /// The retry duration.
            /// </value>
            public TimeSpan RetryDuration { get; set; }

            /// <summary>
            /// Gets or sets the creation date time.
            /// </summary>
            /// <value>
            /// The creation date time.
            /// </value>
            public DateTime CreationDateTime { get; set; }

            /// <summary>
            /// Gets or sets the auto retry date time.
            /// </summary>
            /// <value>
            /// The auto retry date time.
            /// </value>
            public DateTime AutoRetryDateTime { get; set; }

            /// <summary>
            /// Gets or sets the Id of the job.
            /// </summary>
            /// <value>
            /// The job unique identifier.
            /// </value>
            public Guid JobUniqueId { get; set; }

            /// <summary>
            /// Gets or sets the internal flag for scheduling retries.
            /// </summary>
            /// <value>
            /// The flag for whether this job has been marked for retry.
            /// </value>
            public bool MarkedForRetry { get; set; }

            /// <summary>
            /// Gets or sets the support diagnostics.
            /// </summary>
            /// <value>
            /// The support diagnostics.
            /// </value>
            public string SupportDiagnostics { get; set; } = string.Empty;

            /// <summary>
            /// Gets or sets the unique and user friendly key of the job.
            /// </summary>
            /// <value>
            /// The name of the value id.
            /// </value>
            public string JobValueId { get; set; } = string.Empty;

            /// <summary>
            /// Gets or sets the job family.
            /// </summary>
            /// <value>
            /// The job family.
            /// </value>
            public JobFamily JobFamily { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this instance is iso name non compliant.
            /// </summary>
            /// <value>
            ///   <c>true</c> if this instance is iso name non compliant; otherwise, <c>false</c>.
            /// </value>
            public bool IsIsoNameNonCompliant { get; set; }

            /// <summary>
            /// Gets or sets the type of the iso non compliance.
            /// </summary>
            /// <value>
            /// The type of the iso non compliance.
            /// </value>
            public IsoNonComplianceType IsoNonComplianceType { get; set; }

            /// <summary>
            /// Gets or sets the severity level field.
            /// </summary>
            /// <value>
            /// The severity level.
            /// </value>
            public SeverityLevel SeverityLevel { get; set; }

            /// <summary>
            /// Returns an instance of the relevant <see cref="IJobFailureDetails"/>.
            /// </summary>
            /// <returns>A JobFailureDetails used at this level.</returns>
            public JobFailureDetails ToJobFailureDetails()
            {
                // A row that has the flag set but no compliance type is read back as
                // IsoNameNonCompliant, so the rename command can still see it.
                var isoNonComplianceType = IsoNonComplianceType;
                if (IsIsoNameNonCompliant && IsoNonComplianceType == IsoNonComplianceType.None)
                {
                    isoNonComplianceType = IsoNonComplianceType.IsoNameNonCompliant;
                }

                // The false argument is fixed and does not come from any stored field.
                return new JobFailureDetails(JobFamily, JobUniqueId,
                    new JobValueId(JobValueId), Message,
                    SupportDiagnostics, RetryOption,
                    RetryDuration, CreationDateTime, MarkedForRetry, false,
                    SeverityLevel, isoNonComplianceType)
                {
                    LearnMoreUrl = LearnMoreUrl
                };
            }
        }
    }
}
