/*
 * Exception type for a workspace scan finding the database inconsistent, carrying the original
 * inner exception.
 */
using System;

namespace SyncEngine.Exceptions
{
    public class WorkspaceScanDatabaseInconsistentException : Exception
    {
        public WorkspaceScanDatabaseInconsistentException(string message, Exception innerException) : base(message,
            innerException)
        {
        }
    }
}
