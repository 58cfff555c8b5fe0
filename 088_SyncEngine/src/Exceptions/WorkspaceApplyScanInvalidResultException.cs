/*
 * Exception type for a workspace apply-scan result that is invalid, wrapping the underlying cause.
 */
using System;

namespace SyncEngine.Exceptions
{
    public class WorkspaceApplyScanInvalidResultException : Exception
    {
        public WorkspaceApplyScanInvalidResultException(string message, Exception innerException) : base(message,
            innerException)
        {
        }
    }
}
