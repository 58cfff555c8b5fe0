using System;
using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts.Notifications
{
    /// <summary>Locking a file failed.</summary>
    public sealed class LockFailureEventArgs : EventArgs
    {
        public LockFailureEventArgs(FilePath file, Exception exception, bool isImplicit)
        {
            File = file;
            Exception = exception;
            IsImplicit = isImplicit;
        }

        public FilePath File { get; }

        public Exception Exception { get; }

        public bool IsImplicit { get; }
    }
}
