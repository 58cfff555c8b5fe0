/*
 * Records why a job failed and how it may be retried. Every member is read-only except
 * LearnMoreUrl, which starts as null and can be set later. The main constructor stores the values,
 * turns a negative retry duration into its absolute value, and, for AutoRetry only, sets
 * AutoRetryDateTime to the creation time plus that duration. For other retry options
 * AutoRetryDateTime stays at DateTime.MaxValue. The shorter constructor stamps the creation time
 * with the current local time and marks the failure as neither marked for retry nor a conflict.
 * CreateConflictError builds a manual-retry Sync conflict with zero duration.
 */
using System;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.JobProcessor
{
    /// <inheritdoc/>
    public class JobFailureDetails : IJobFailureDetails
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JobFailureDetails"/> class.
        /// </summary>
        public JobFailureDetails(JobFamily jobFamily,
                                 Guid jobUniqueId,
                                 JobValueId jobValueId,
                                 string message,
                                 string supportDiagnostics,
                                 RetryOption retryOption,
                                 TimeSpan retryDuration,
                                 DateTime creationDateTime,
                                 bool markedForRetry,
                                 bool isConflict,
                                 SeverityLevel severityLevel = SeverityLevel.None,
                                 IsoNonComplianceType isoNonComplianceType = IsoNonComplianceType.None)
        {
            JobFamily = jobFamily;
            JobUniqueId = jobUniqueId;
            JobValueId = jobValueId;
            Message = message;
            LearnMoreUrl = null;
            RetryOption = retryOption;
            // Duration() returns the absolute value, so minus five minutes is stored as five
            // minutes.
            RetryDuration = retryDuration.Duration();
            CreationDateTime = creationDateTime;
            MarkedForRetry = markedForRetry;
            SupportDiagnostics = supportDiagnostics;
            IsConflict = isConflict;

            // This call reads RetryOption, RetryDuration and CreationDateTime, so it must come
            // after they are assigned. Example: created at 10:00 with AutoRetry and fifteen
            // minutes gives 10:15.
            CalculateAutoRetryTime();
            SeverityLevel = severityLevel;
            IsoNonComplianceType = isoNonComplianceType;
        }

        public JobFailureDetails(
            JobFamily jobFamily,
            Guid jobUniqueId,
            JobValueId jobValueId,
            string message,
            string supportDiagnostics,
            RetryOption retryOption,
            TimeSpan retryDuration,
            IsoNonComplianceType isoNonComplianceType,
            SeverityLevel severityLevel = SeverityLevel.None) :
            this(
                jobFamily,
                jobUniqueId,
                jobValueId,
                message,
                supportDiagnostics,
                retryOption,
                retryDuration,
                DateTime.Now,
                false,
                false,
                severityLevel,
                isoNonComplianceType)
        { }


        public JobFamily JobFamily { get; }

        public Guid JobUniqueId { get; }

        public JobValueId JobValueId { get; }

        public string Message { get; }

        public string LearnMoreUrl { get; set; }

        public string SupportDiagnostics { get; }
        public RetryOption RetryOption { get; }
        public TimeSpan RetryDuration { get; }
        public DateTime CreationDateTime { get; }
        /// <summary>
        /// The default stays in place for every retry option other than AutoRetry, meaning no
        /// automatic retry time is set.
        /// </summary>
        public DateTime AutoRetryDateTime { get; private set; } = DateTime.MaxValue;
        public bool MarkedForRetry { get; }
        public bool IsConflict { get; }
        public SeverityLevel SeverityLevel { get; }
        public bool IsIsoNonCompliant => IsoNonComplianceType != IsoNonComplianceType.None;
        public IsoNonComplianceType IsoNonComplianceType { get; }

        public static JobFailureDetails CreateConflictError(Guid jobUniqueId, JobValueId jobValueId, string message, string supportDiagnostics)
        {
            // The creation time is the current local time.
            return CreateConflictError(jobUniqueId, jobValueId, message, supportDiagnostics, DateTime.Now);
        }

        public static JobFailureDetails CreateConflictError(Guid jobUniqueId, JobValueId jobValueId, string message,string supportDiagnostics, DateTime creationDateTime)
        {
            // A conflict is built with manual retry, zero duration, not marked for retry,
            // IsConflict true, no severity and no ISO non-compliance type.
            return new JobFailureDetails(JobFamily.Sync, jobUniqueId, jobValueId,
                                         message, supportDiagnostics,
                                         RetryOption.ManualRetry,
                                         TimeSpan.Zero,
                                         creationDateTime,
                                         false,
                                         true);
        }

        private void CalculateAutoRetryTime()
        {
            if (RetryOption == RetryOption.AutoRetry)
            {
                AutoRetryDateTime = CreationDateTime.Add(RetryDuration);
            }
        }
    }
}
