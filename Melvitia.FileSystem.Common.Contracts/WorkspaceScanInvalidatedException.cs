using System;
using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>
    /// A workspace scan's result no longer holds because an item changed on disk during the scan.
    /// </summary>
    public class WorkspaceScanInvalidatedException : Exception
    {
        public WorkspaceScanInvalidatedException(string message, Exception? innerException, FileSystemPath path) : base(message, innerException)
        {
            Path = path;
        }

        /// <summary>The item whose change invalidated the scan.</summary>
        public FileSystemPath Path { get; }
    }
}
