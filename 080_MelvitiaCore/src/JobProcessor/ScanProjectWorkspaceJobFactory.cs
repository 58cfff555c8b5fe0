/*
 * Creates scan jobs for subscriptions. The services shared by every job are injected and checked
 * once here; the subscription and its remote update notifier are supplied on each call. CreateJob
 * builds a new ScanProjectWorkspaceJob each time, passing the stored services through unchanged.
 * The job constructor then checks the per-call arguments and wraps the logger in its own context
 * logger.
 */
using System.Diagnostics.CodeAnalysis;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Drive;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Utils;
using Melvitia.RemoteFileSystem.Contracts;
using MediatR;

namespace Melvitia.Core.JobProcessor
{
    [ExcludeFromCodeCoverage]
    internal class ScanProjectWorkspaceJobFactory : IScanProjectWorkspaceJobFactory
    {
        private readonly IVirtualFileSystemLocator _virtualFileSystemLocator;
        private readonly IDriveSelector _driveSelector;
        private readonly IDriveSettings _driveSettings;
        private readonly IRemoteFileSystem _remoteFileSystem;
        private readonly IPathsRequiringScanTracker _pathsRequiringScanTracker;
        private readonly IModalActivityReader _modalActivityReader;
        private readonly IModalActivityWriter _modalActivityWriter;
        private readonly IWorkspaceScanExceptionMapper _workspaceScanExceptionMapper;
        private readonly IScanProjectWorkspaceJobSettings _scanJobSettings;
        private readonly IMediator _mediator;
        private readonly ILogger _logger;

        public ScanProjectWorkspaceJobFactory(IDriveSettings driveSettings, IRemoteFileSystem remoteFileSystem,
            IDriveSelector driveSelector, IVirtualFileSystemLocator virtualFileSystemLocator,
            IPathsRequiringScanTracker pathsRequiringScanTracker, IModalActivityReader modalActivityReader,
            IModalActivityWriter modalActivityWriter, IWorkspaceScanExceptionMapper workspaceScanExceptionMapper,
            IScanProjectWorkspaceJobSettings scanJobSettings, IMediator mediator, ILogger logger)
        {
            Check.IsNotNull(driveSettings, nameof(driveSettings));
            Check.IsNotNull(remoteFileSystem, nameof(remoteFileSystem));
            Check.IsNotNull(driveSelector, nameof(driveSelector));
            Check.IsNotNull(virtualFileSystemLocator, nameof(virtualFileSystemLocator));
            Check.IsNotNull(pathsRequiringScanTracker, nameof(pathsRequiringScanTracker));
            Check.IsNotNull(modalActivityReader, nameof(modalActivityReader));
            Check.IsNotNull(modalActivityWriter, nameof(modalActivityWriter));
            Check.IsNotNull(workspaceScanExceptionMapper, nameof(workspaceScanExceptionMapper));
            Check.IsNotNull(scanJobSettings, nameof(scanJobSettings));
            Check.IsNotNull(mediator, nameof(mediator));
            Check.IsNotNull(logger, nameof(logger));

            _driveSettings = driveSettings;
            _remoteFileSystem = remoteFileSystem;
            _driveSelector = driveSelector;
            _virtualFileSystemLocator = virtualFileSystemLocator;
            _pathsRequiringScanTracker = pathsRequiringScanTracker;
            _modalActivityReader = modalActivityReader;
            _modalActivityWriter = modalActivityWriter;
            _workspaceScanExceptionMapper = workspaceScanExceptionMapper;
            _scanJobSettings = scanJobSettings;
            _mediator = mediator;
            // Stored as given; each job derives its own context logger from it.
            _logger = logger;
        }

        /// <summary>
        /// Each call returns a new job instance. The arguments are passed in the job constructor's
        /// order, which places the tracker before the subscription and the notifier before the
        /// modal activity reader and writer.
        /// </summary>
        public IJob CreateJob(ISubscription subscription, ISyncManagerRemoteUpdateNotifier syncRemoteUpdateNotifier)
        {
            return new ScanProjectWorkspaceJob(_driveSettings, _remoteFileSystem, _driveSelector, _virtualFileSystemLocator, _pathsRequiringScanTracker, subscription, syncRemoteUpdateNotifier, _modalActivityReader, _modalActivityWriter, _workspaceScanExceptionMapper, _scanJobSettings, _mediator, _logger);
        }
    }
}
