/*
 * Runs the shell-facing steps after the folder server starts and after it stops, keyed by the
 * native proxy's folder id. Starting disables search indexing for the workspace and starts
 * forwarding disk changes to shell notifications. It also starts listening to host application
 * events, makes the extension visible on the desktop, sets its order and refreshes all drives.
 * Stopping stops both listeners and hides the extension again.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.NamespaceExtension.Contracts;
using Melvitia.VirtualFileSystem.Shell.ShellNotifications;
using System;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>
    /// Hmm, this may not be a great name, but it's the logic in how to interact with the shell once you're mounted
    /// </summary>
    internal sealed class VfsShellServerMountLogic : IVfsShellServerMountLogic
    {
        /// <summary>
        /// Passed to SetOrderOfShellExtension each time the start logic runs.
        /// </summary>
        private const int ShellExtensionOrder = 66;
        
        private readonly FolderPath _workspaceLocation;
        private readonly ISearchConfiguration _searchConfiguration;
        private readonly IHostApplicationEventHandler _hostApplicationEventHandler;
        private readonly IDiskToNotificationForwarder _diskToNotifForwarder;
        private readonly ILogger _logger;

        /// <summary>
        /// Keeps only the workspace location from the options, and wraps the logger in a context
        /// tagged for the shell namespace.
        /// </summary>
        public VfsShellServerMountLogic(
            INseOptions nseOptions, 
            ISearchConfiguration searchConfiguration,
            IHostApplicationEventHandler hostApplicationEventHandler,
            IDiskToNotificationForwarder diskToNotifForwarder,
            ILogger logger)
        {
            Check.IsNotNull(nseOptions, nameof(nseOptions));   
            Check.IsNotNull(searchConfiguration, nameof(searchConfiguration));
            Check.IsNotNull(diskToNotifForwarder, nameof(diskToNotifForwarder));
            Check.IsNotNull(logger, nameof(logger));

            _searchConfiguration = searchConfiguration;
            _workspaceLocation = nseOptions.WorkspaceLocation;
            _hostApplicationEventHandler = hostApplicationEventHandler;
            _diskToNotifForwarder = diskToNotifForwarder;
            _logger = logger.CreateContextLogger(Melvitia.Common.Utilities.Tags.ShellNamespace);
        }

        public void RunPostStartLogic(Guid nativeProxyId)
        {
            // A failure here is logged as a warning and does not stop the remaining start steps.
            try
            {
                // NB: since we're using the Disk* APIs, this workspace location
                // page will show up in the "Indexing locations" inside the folder properties General tab. 
                _searchConfiguration.DisableSearchIndexing(_workspaceLocation);
            }
            catch (Exception e)
            {
                _logger.Log(LogType.Warning, null, null, e,
                    "Failed to disable search indexing for path {path}. Skipping. Full error: {exceptionMessage}",
                    _workspaceLocation, e.Message);
            }
            _diskToNotifForwarder.Start();
            _hostApplicationEventHandler.StartListening();


            // The registry changes come after both listeners start, and the drive refresh comes
            // last, after the visibility and order are written.
            ShellRegistryUtils.SetDesktopVisibilityForShellExtension(nativeProxyId, true);
            ShellRegistryUtils.SetOrderOfShellExtension(nativeProxyId, ShellExtensionOrder);
            ShellUtilities.RefreshAllDrives();

        }

        /// <summary>
        /// Stops the same two services the start logic started and hides the extension from the
        /// desktop; the order value and the search indexing setting are left as they were.
        /// </summary>
        public void RunPostStopLogic(Guid nativeProxyId)
        {
            // PLEASE DO NOT CALL VerifyRegistrations here.
            _diskToNotifForwarder.Stop();
            _hostApplicationEventHandler.StopListening();
            ShellRegistryUtils.SetDesktopVisibilityForShellExtension(nativeProxyId, false);
        }
    }
}
