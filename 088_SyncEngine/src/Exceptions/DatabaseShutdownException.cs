using System;

namespace SyncEngine.Exceptions
{
    /// <summary>
    /// A targeted exception representing that the database has shutdown
    /// </summary>
    public sealed class DatabaseShutdownException : Exception
    {
        /// <inheritdoc cref="Exception(string)"/>
        public DatabaseShutdownException(string message, Exception inner = null)
            : base(message, inner)
        {
        }
    }
}
