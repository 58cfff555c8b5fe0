/*
 * Exception type for starting a workspace scan while one is already running, wrapping the cause.
 */
using System;

namespace SyncEngine.Exceptions
{
    public class WorkspaceScanAlreadyRunningException : Exception
    {
        public WorkspaceScanAlreadyRunningException(string message, Exception innerException) : base(message,
            innerException)
        {
        }
    }
}
