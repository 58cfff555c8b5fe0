/*
 * Exception raised for change-notifier failures, always wrapping the underlying exception as its
 * inner cause.
 */
using System;

namespace Melvitia.RemoteFileSystem.Contracts
{
    public sealed class RemoteFileSystemChangeNotifierException : Exception
    {
        public RemoteFileSystemChangeNotifierException(
            string message,
            Exception inner
        ) : base(message, inner)
        {
        }
    }
}
