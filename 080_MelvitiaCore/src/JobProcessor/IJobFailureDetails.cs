/*
 * Describes one job failure: which job and family it belongs to, the message and diagnostics to
 * show, how and when it may be retried, whether it is marked for retry, its severity, and any
 * conflict or ISO non-compliance kind.
 */
using System;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.JobProcessor
{
	public interface IJobFailureDetails
	{
		JobFamily JobFamily { get; }
		Guid JobUniqueId { get; }
		JobValueId JobValueId { get; }
		string Message { get; }
		string LearnMoreUrl { get; }
		string SupportDiagnostics { get; }
		RetryOption RetryOption { get; }
		TimeSpan RetryDuration { get; }
		DateTime CreationDateTime { get; }
		DateTime AutoRetryDateTime { get; }
		bool MarkedForRetry { get; }
		bool IsConflict { get; }
		SeverityLevel SeverityLevel { get; }
		bool IsIsoNonCompliant { get; }
		IsoNonComplianceType IsoNonComplianceType { get; }
	}
}
