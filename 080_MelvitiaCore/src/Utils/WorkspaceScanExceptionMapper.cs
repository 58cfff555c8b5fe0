/*
 * Turns known workspace-scan failures into ExpectedException instances. Each gets a resource
 * message, a retry option, a retry interval and, for some, warning severity, and the original
 * stays as the inner exception. Unknown exceptions are returned unchanged.
 */
using System;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.Exceptions;
using Melvitia.Core.Properties;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Exceptions;

namespace Melvitia.Core.Utils
{
    /// <summary>
    /// Maps WorkspaceScan exceptions to the appropriate expected exception or returns exception passed in if no matching
    /// exception is found.
    /// </summary>
    internal class WorkspaceScanExceptionMapper : IWorkspaceScanExceptionMapper
    {
        public Exception MapToExpectedException(Exception ex)
        {
            // If we're dealing with a 'known' type of exception, make it expected.
            switch (ex)
            {
                // Cases are tested top to bottom, so the ArgumentException case receives only what
                // none of the earlier types matched. A scan that is already running is not
                // retried.
                case WorkspaceScanAlreadyRunningException _:
                    return new ExpectedException(
                        Resources.ScanProjectJob_AlreadyRunningError,
                        RetryOption.DoNotRetry, RetryInterval.Low, ex
                    );
                case WorkspaceScanInvalidatedException _:
                    return new ExpectedException(
                        Resources.ScanProjectJob_InvalidatedError,
                        RetryOption.DoNotRetry, RetryInterval.Low, ex, svrl: SeverityLevel.Warning
                    );
                // Only an invalid apply result is marked retryable, with a medium interval.
                case WorkspaceApplyScanInvalidResultException _:
                    return new ExpectedException(
                        Resources.ScanProjectJob_InvalidResultError,
                        RetryOption.CanRetry, RetryInterval.Medium, ex
                    );
                // Both database cases share one message and warning severity.
                case WorkspaceScanDatabaseChangedException _:
                case WorkspaceScanDatabaseInconsistentException _:
                    return new ExpectedException(
                        Resources.ScanProjectJob_DatabaseChangedError,
                        RetryOption.DoNotRetry, RetryInterval.Low, ex, svrl: SeverityLevel.Warning
                    );
                // ArgumentException is treated as duplicate ids, matching the duplicate-ids
                // reporting in ScanTroubleshootingSource.
                case ArgumentException _:
                    return new WorkspaceScanningDuplicatesExpectedException(ex);
                default:
                    // The same instance is returned, not a wrapper.
                    return ex;
            }
        }
    }
}
