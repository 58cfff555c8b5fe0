using System;
using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts.Notifications
{
    /// <summary>A file's download failed.</summary>
    public sealed class DownloadFailureEventArgs : FileSystemItemEventArgs
    {
        public DownloadFailureEventArgs(FilePath file, Exception exception)
            : base(file)
        {
            Exception = exception;
        }

        public FilePath File => Path;

        public Exception Exception { get; }
    }
}
