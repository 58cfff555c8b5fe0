/*
 * Builds FolderMonitor instances that share the factory's watcher factory, notification factory,
 * dispatcher helper, controller, logger and file system. Every monitor it creates has its
 * BufferOverflow event routed to one shared BufferOverflowNotifier, so overflows from all
 * monitored folders reach one place. The two overloads differ only in sync-roots filtering: the
 * overload without IVirtualSyncRootsInfo passes null, so that monitor reports every path under its
 * root. Monitors come back stopped, and the caller must call Start on them.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.IO;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.Events;
using System;

namespace CloudFileApi
{
    internal sealed class FolderMonitorFactory : IFolderMonitorFactory
    {
        private readonly IFileSystemWatcherExFactory _fileSystemWatcherFactory;
        private readonly IFileSystemNotificationFactory _fileSystemNotificationFactory;
        private readonly IWorkspaceActivityHintDispatcherHelper _workspaceActivityHintDispatcherHelper;
        private readonly IFolderMonitorController _folderMonitorController;
        private readonly BufferOverflowNotifier _bufferOverflowNotifier;
        private readonly ILogger _logger;
        private readonly Autodesk.Common.IO.IFileSystem _fileSystem;

        public FolderMonitorFactory(
            IFileSystemWatcherExFactory fileSystemWatcherFactory,
            IFileSystemNotificationFactory fileSystemNotificationFactory,
            IWorkspaceActivityHintDispatcherHelper workspaceActivityHintDispatcherHelper,
            IFolderMonitorController folderMonitorController,
            BufferOverflowNotifier bufferOverflowNotifier,
            ILogger logger,
            Autodesk.Common.IO.IFileSystem fileSystem)
        {
            // Each dependency is rejected with ArgumentNullException here, so the factory never
            // hands a null dependency to a monitor.
            _fileSystemWatcherFactory = fileSystemWatcherFactory ?? throw new ArgumentNullException(nameof(fileSystemWatcherFactory));
            _fileSystemNotificationFactory = fileSystemNotificationFactory ?? throw new ArgumentNullException(nameof(fileSystemNotificationFactory));
            _workspaceActivityHintDispatcherHelper = workspaceActivityHintDispatcherHelper ?? throw new ArgumentNullException(nameof(workspaceActivityHintDispatcherHelper));
            _folderMonitorController = folderMonitorController ?? throw new ArgumentNullException(nameof(folderMonitorController));
            _bufferOverflowNotifier = bufferOverflowNotifier ?? throw new ArgumentNullException(nameof(bufferOverflowNotifier));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        /// <summary>
        /// No sync-roots info is given, so the monitor processes events for every path.
        /// </summary>
        public IFolderMonitor CreateFolderMonitor(string path, Engine engine)
        {
            var monitor = new FolderMonitor(path, engine, _fileSystemWatcherFactory, _fileSystemNotificationFactory,
                _workspaceActivityHintDispatcherHelper, _folderMonitorController, _logger, _fileSystem, null);
            // Subscribing here is what connects each monitor's overflows to the shared notifier;
            // the monitor's Dispose removes this subscription.
            monitor.BufferOverflow += OnMonitorBufferOverflow;
            return monitor;
        }

        /// <summary>
        /// Paths outside the given virtual sync roots are ignored, except renames whose other end
        /// lies inside a root.
        /// </summary>
        public IFolderMonitor CreateFolderMonitor(string path, Engine engine, IVirtualSyncRootsInfo virtualSyncRootsInfo)
        {
            var monitor = new FolderMonitor(
                path,
                engine,
                _fileSystemWatcherFactory,
                _fileSystemNotificationFactory,
                _workspaceActivityHintDispatcherHelper,
                _folderMonitorController,
                _logger,
                _fileSystem,
                virtualSyncRootsInfo);
            monitor.BufferOverflow += OnMonitorBufferOverflow;
            return monitor;
        }

        /// <summary>
        /// Forwards the arguments unchanged, so the notifier sees which monitored path overflowed.
        /// </summary>
        private void OnMonitorBufferOverflow(object sender, Melvitia.VirtualFileSystem.Contracts.Events.BufferOverflowEventArgs e)
        {
            _bufferOverflowNotifier.NotifyBufferOverflow(e);
        }
    }
}
