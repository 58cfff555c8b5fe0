/*
 * Subscribes to buffer-overflow notifications when it is constructed. On each notification it logs
 * a warning, clears the scanned-project cache records under the monitored path and logs how many
 * were removed. The subscription lasts until Dispose removes it, and a second Dispose returns
 * early.
 */
using System;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.Events;
using Autodesk.Extensions;
using Autodesk.Common.IO;

namespace Melvitia.Core
{
    /// <summary>
    /// Handles buffer overflow events by clearing project cache entries under an affected path.
    /// Full scans populate the cache naturally on next activity.
    /// </summary>
    internal sealed class BufferOverflowRecoveryHandler : IDisposable
    {
        private readonly IBufferOverflowNotifier _bufferOverflowNotifier;
        private readonly IScannedProjectCache _scannedProjectCache;
        private readonly ILogger _logger;
        private bool _disposed;

        public BufferOverflowRecoveryHandler(
            IBufferOverflowNotifier bufferOverflowNotifier,
            IScannedProjectCache scannedProjectCache,
            ILogger logger)
        {
            Check.IsNotNull(bufferOverflowNotifier, nameof(bufferOverflowNotifier));
            Check.IsNotNull(scannedProjectCache, nameof(scannedProjectCache));
            Check.IsNotNull(logger, nameof(logger));

            _bufferOverflowNotifier = bufferOverflowNotifier;
            _scannedProjectCache = scannedProjectCache;
            // Every message from this handler carries a context tag naming the class.
            _logger = logger.CreateContextLogger(new[] { "BufferOverflowRecoveryHandler" });

            // Because it subscribes in the constructor, recovery is live as soon as the object
            // exists, with no separate start call.
            _bufferOverflowNotifier.BufferOverflow += OnBufferOverflow;
            _logger.Log(Autodesk.Common.Logging.LogType.Information, "BufferOverflowRecoveryHandler initialized and subscribed to buffer overflow events.");
        }

        private void OnBufferOverflow(object? sender, BufferOverflowEventArgs e)
        {
            // The notifier's exception is attached to the warning, so the cause of the overflow is
            // logged together with the path.
            _logger.Log(Autodesk.Common.Logging.LogType.Warning, null, null, e.Exception, "Buffer overflow detected for connector path {Path}. Clearing project cache entries.", e.MonitoredPath);

            // Clear all project cache entries for projects under the affected path
            var folderPath = new FolderPath(e.MonitoredPath);
            // The monitored path is wrapped as a folder and handed to the cache; the count it
            // returns is used only in the completion log below.
            var clearedCount = _scannedProjectCache.ClearRecordsUnderPath(folderPath);

            _logger.Log(Autodesk.Common.Logging.LogType.Information, "Buffer overflow recovery completed for {Path}. Cleared {Count} project cache entries. Full scans will occur on next activity.", e.MonitoredPath, clearedCount);
        }

        public void Dispose()
        {
            if (_disposed)
                return;

            // After this, overflow events no longer reach OnBufferOverflow.
            _bufferOverflowNotifier.BufferOverflow -= OnBufferOverflow;
            _disposed = true;
            _logger.Log(Autodesk.Common.Logging.LogType.Debug, "BufferOverflowRecoveryHandler disposed.");
        }
    }
}
