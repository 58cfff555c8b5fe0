using System;
using System.IO;
using System.Threading;
using Autodesk.Common.IO;
using System.Windows.Forms;
using System.Windows.Threading;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Presenters;
using Melvitia.Applications.Tray.ShellBoost;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Applications.Tray.Updates;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Applications.Tray.Workflows;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core;
using Melvitia.Core.AttentionManager;
using Melvitia.Server.Core;
using Melvitia.Server.Core.Service;
using Melvitia.Server.Core.Utils.LoggingInterfaces;

namespace Melvitia.Applications.Tray
{
    /// <summary>
    /// Runs the tray: the icon and its menu on this (STA) thread, sign-in, the server core's
    /// services, the home screen; returns once the application has been asked to exit.
    /// </summary>
    internal sealed class DesktopConnectorTrayRuntime : IDesktopConnectorTrayRuntime
    {
        private readonly ITrayMenuItemsFactory _trayMenuItemsFactory;
        private readonly ILegacyCommandRouter _legacyCommandRouter;
        private readonly IHomeScreenPresenter _homeScreenPresenter;
        private readonly SignInWorkflowLauncher _signInWorkflowLauncher;
        private readonly IUnhandledExceptionHooks _unhandledExceptionHooks;
        private readonly IApplicationEvents _applicationEvents;
        private readonly ILoginManager _loginManager;
        private readonly IMelvitiaServices _melvitiaServices;
        private readonly IDataSourceConnectorLoader _dataSourceConnectorLoader;
        private readonly IAttentionManager _attentionManager;
        private readonly IUserSettings _userSettings;
        private readonly ICoreLogger _coreLogger;
        private readonly MelvitiaServicesBridge _melvitiaServicesBridge;
        private readonly IDriveMounterBridge _driveMounterBridge;
        private readonly IDriveMounter _driveMounter;
        private readonly Melvitia.VirtualFileSystem.Contracts.IVirtualFileSystemMounter _virtualFileSystemMounter;
        private readonly IMountedDriveLightup _mountedDriveLightup;
        private readonly IFeatureFlags _featureFlags;
        private readonly Melvitia.Common.Utilities.Interfaces.IFileSystemUtils _fileSystemUtils;

        public DesktopConnectorTrayRuntime(
            ITrayMenuItemsFactory trayMenuItemsFactory,
            ILegacyCommandRouter legacyCommandRouter,
            IHomeScreenPresenter homeScreenPresenter,
            SignInWorkflowLauncher signInWorkflowLauncher,
            IUnhandledExceptionHooks unhandledExceptionHooks,
            IApplicationEvents applicationEvents,
            ILoginManager loginManager,
            IMelvitiaServices melvitiaServices,
            IDataSourceConnectorLoader dataSourceConnectorLoader,
            IAttentionManager attentionManager,
            IUserSettings userSettings,
            ICoreLogger coreLogger,
            MelvitiaServicesBridge melvitiaServicesBridge,
            IDriveMounterBridge driveMounterBridge,
            IDriveMounter driveMounter,
            Melvitia.VirtualFileSystem.Contracts.IVirtualFileSystemMounter virtualFileSystemMounter,
            IMountedDriveLightup mountedDriveLightup,
            IFeatureFlags featureFlags,
            Melvitia.Common.Utilities.Interfaces.IFileSystemUtils fileSystemUtils)
        {
            _trayMenuItemsFactory = trayMenuItemsFactory;
            _legacyCommandRouter = legacyCommandRouter;
            _homeScreenPresenter = homeScreenPresenter;
            _signInWorkflowLauncher = signInWorkflowLauncher;
            _unhandledExceptionHooks = unhandledExceptionHooks;
            _applicationEvents = applicationEvents;
            _loginManager = loginManager;
            _melvitiaServices = melvitiaServices;
            _dataSourceConnectorLoader = dataSourceConnectorLoader;
            _attentionManager = attentionManager;
            _userSettings = userSettings;
            _coreLogger = coreLogger;
            _melvitiaServicesBridge = melvitiaServicesBridge;
            _driveMounterBridge = driveMounterBridge;
            _driveMounter = driveMounter;
            _virtualFileSystemMounter = virtualFileSystemMounter;
            _mountedDriveLightup = mountedDriveLightup;
            _featureFlags = featureFlags;
            _fileSystemUtils = fileSystemUtils;
        }

        public void Run()
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            _unhandledExceptionHooks.SetupExceptionHandlingForApplication(dispatcher);

            using var processIcon = new ProcessIcon();
            TrayNotification.Current = processIcon;
            UpdateManager? updateManager = null;
            Func<UpdateManager> getUpdateManager = () => updateManager ??= new UpdateManager(dispatcher, IntPtr.Zero, _userSettings);
            using ITrayMenuItems menuItems = _trayMenuItemsFactory.CreateTrayMenuItems(dispatcher, getUpdateManager);
            _legacyCommandRouter.Initialize(menuItems);

            var trayIconManager = new TrayIconManager(processIcon, menuItems.PendingActionsMenuItem, _coreLogger, _userSettings, _loginManager, _attentionManager);
            menuItems.PendingActionsMenuItem.Click += (_, _) => trayIconManager.LaunchPendingActionsDialog();
            processIcon.IconDoubleClicked += (_, _) => _homeScreenPresenter.Show(false);
            _applicationEvents.Exiting += _ => Application.ExitThread();

            _loginManager.InitializeAsync().WaitSynchronously();
            _signInWorkflowLauncher.Initialize();

            var jobReporter = new JobReporter(new MultipleJobProgressDialog());
            _melvitiaServices.StartAsync(jobReporter, _dataSourceConnectorLoader).WaitSynchronously();
            ConnectDrives();
            menuItems.SetData(_melvitiaServices, processIcon);
            _ = new CreateDriveMenuCoordinator(_melvitiaServices.CreatableDriveNotifier, processIcon, menuItems);
            trayIconManager.Connect(_melvitiaServices.PendingTasksManager, _melvitiaServices.JobProcessor);
            getUpdateManager().StartUpdateMonitoring(checkOnStart: true);
            _melvitiaServices.InitializationCompleted();
            _homeScreenPresenter.PreWarm();

            Application.Run();

            trayIconManager.Disconnect();
            updateManager?.Dispose();
            _melvitiaServices.StopAsync().WaitSynchronously();
            _loginManager.Shutdown().WaitSynchronously();
            TrayNotification.Current = null;
        }

        /// <summary>
        /// After the engine's start: the connectivity bridge, then the drives the user is entitled
        /// to, whose mounts the drive mounter bridge queues until the shell and file-system mounters
        /// connect. The shell's data (thumbnails, namespace extensions) goes under the product's folder.
        /// </summary>
        private void ConnectDrives()
        {
            _melvitiaServicesBridge.Initialize(_melvitiaServices);
            _mountedDriveLightup.StartAsync(_driveMounter, new FolderPath(_melvitiaServices.WorkspaceManager.WorkspacePath), CancellationToken.None).WaitSynchronously();
            var logger = _coreLogger.Logger;
            var appData = new FolderPath(new Melvitia.Common.Utilities.Reset.Utils.ResetLocations().ProductFolder);
            var shellMounter = new Melvitia.ShellBoost.ShellBoostBootstrap(logger, new ShellHostApplication(_melvitiaServices.DesktopConnectorService, logger, appData),
                _featureFlags, new FolderPath(Path.Combine(appData, "Temp", "NamespaceExtensions")), _fileSystemUtils);
            _driveMounterBridge.ConnectToShellAsync(shellMounter, _virtualFileSystemMounter).WaitSynchronously();
        }
    }
}
