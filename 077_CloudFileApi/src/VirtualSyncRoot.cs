using Autodesk.Common.IO;

namespace CloudFileApi
{
    /// <summary>
    /// Information about a single Sync Root.
    /// </summary>
    internal sealed class VirtualSyncRoot : IVirtualSyncRoot
    {
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualSyncRoot"/> class.
        /// </summary>
        public VirtualSyncRoot(FileSystemPath path, IFolderMonitor folderMonitor)
        {
            // Takes ownership of folderMonitor: Dispose stops and disposes it.
            Path = path;
            FolderMonitor = folderMonitor;
        }

        /// <inheritdoc />
        public FileSystemPath Path { get; }

        /// <inheritdoc />
        public IFolderMonitor FolderMonitor { get; }

        /// <summary>
        /// Disposes a sync root.
        /// </summary>
        public void Dispose()
        {
            // Guard so a second Dispose does not stop or dispose the monitor again.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            // The monitor is stopped before it is disposed.
            FolderMonitor.Stop();

            FolderMonitor.Dispose();
        }
    }
}
