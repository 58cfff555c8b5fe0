/*
 * Exception type for the database changing during a workspace scan, keeping the inner cause.
 */
using System;

namespace SyncEngine.Exceptions
{
    public class WorkspaceScanDatabaseChangedException : Exception
    {
        public WorkspaceScanDatabaseChangedException(string message, Exception innerException) : base(message,
            innerException)
        {
        }
    }
}
