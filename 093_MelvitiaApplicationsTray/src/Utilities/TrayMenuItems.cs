using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;
using Melvitia.Applications.Tray.Dialogs;
using Melvitia.Applications.Tray.Presenters;
using Melvitia.Applications.Tray.Presenters.WorkspaceLocationManagerPresenters;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Applications.Tray.Updates;
using Melvitia.Applications.Tray.Utilities.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Server.Core.Service;
using Melvitia.Server.Core.Utils.LoggingInterfaces;
using TrayCommands = Melvitia.Applications.Tray.Utilities.TrayAnalyticConstants.Commands;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// The tray icon's menu: one item per legacy "Tray.*" id, found by that id through FindMenuItem
    /// (the legacy command router clicks them). Items that need the services do nothing until
    /// SetData has been called.
    /// </summary>
    internal sealed class TrayMenuItems : ITrayMenuItems
    {
        private readonly ICoreLogger _coreLogger;
        private readonly ILoginManager _loginManager;
        private readonly Dispatcher _dispatcher;
        private readonly Func<UpdateManager> _getUpdateManager;
        private readonly IDiagnosticLogsCommand _diagnosticLogsCommand;
        private readonly ISerilogSettings _serilogSettings;
        private readonly IChangeWorkspaceFromTrayMenuPresenter _changeWorkspacePresenter;
        private readonly IReferenceExplorerPresenter _referenceExplorerPresenter;
        private readonly IJalvirexConfiguration _jalvirexConfiguration;

        private readonly List<ToolStripItem> _menuItems = new List<ToolStripItem>();
        private readonly ToolStripMenuItem _signOn;
        private readonly ToolStripMenuItem _offline;
        private readonly ToolStripMenuItem _update;
        private readonly ToolStripMenuItem _connectTo;
        private readonly ToolStripMenuItem _pendingActions;
        private readonly ToolStripMenuItem _help;
        private readonly ToolStripMenuItem _about;

        private IMelvitiaServices? _melvitiaServices;
        private UpdateCheckResult? _lastUpdateCheckResult;

        public TrayMenuItems(
            ICoreLogger coreLogger,
            IAdpInitializer adpInitializer,
            IChangeWorkspaceFromTrayMenuPresenter changeWorkspaceFromTrayMenuPresenter,
            ILoginManager loginManager,
            Dispatcher dispatcher,
            JALVIREX.Client.SDK.IJalvirexApi jalvirexApi,
            Func<UpdateManager> getUpdateManager,
            IFileDialogPresenters fileDialogPresenters,
            IDiagnosticLogsCommand diagnosticLogsCommand,
            IMelvitiaServicesBridge melvitiaServicesBridge,
            ISerilogSettings serilogSettings,
            IReferenceExplorerPresenter referenceExplorerPresenter,
            ILaunchDarklyFactory launchDarklyFactory,
            IJalvirexConfiguration jalvirexConfiguration)
        {
            _coreLogger = coreLogger;
            _changeWorkspacePresenter = changeWorkspaceFromTrayMenuPresenter;
            _loginManager = loginManager;
            _dispatcher = dispatcher;
            _getUpdateManager = getUpdateManager;
            _diagnosticLogsCommand = diagnosticLogsCommand;
            _serilogSettings = serilogSettings;
            _referenceExplorerPresenter = referenceExplorerPresenter;
            _jalvirexConfiguration = jalvirexConfiguration;

            _help = Add(TrayCommands.Help, Resources.HelpMenuItem, () => Help.LauchHelp(_coreLogger.Logger));
            Add(TrayCommands.GettingStarted, Resources.GettingStartedDialogTitle, () => Help.LaunchGettingStartedHelp(_coreLogger.Logger)).Visible = false;
            _about = Add(TrayCommands.About, Resources.AboutMenuItem, () => new AboutDialog().ShowDialog());
            Add(TrayCommands.CheckUpdate, Resources.CheckForUpdatesMenuItemText, () => CheckForUpdate(true));
            _update = Add(TrayCommands.Update, Resources.CheckForUpdatesMenuItemText, () => CheckForUpdate(true));
            _update.Visible = false;
            Add(TrayCommands.ReferenceExplorer, Resources.ReferenceExplorerMenuItemText, () => _referenceExplorerPresenter.Show());
            _pendingActions = Add(TrayCommands.PendingActionsDlg, Resources.PendingActionsMenuItemText, () => { });
            Add(TrayCommands.ChangeWorkspace, Resources.ChangeWorkspaceMenuItemText, ChangeWorkspace);
            Add(TrayCommands.DiagnosticLog, Resources.DiagnosticLogsMenuItemText, () => _diagnosticLogsCommand.Execute());
            _connectTo = Add(TrayCommands.ConnectTo, Resources.TrayMenuItems_AddCreateDriveMenuItem_Create_Drive, () => { });
            _connectTo.Visible = false;
            _signOn = Add(TrayCommands.SignOn, Resources.SignIn, SignOnOrOff);
            _offline = Add(TrayCommands.SwitchOfflineStatus, Resources.ConnectivityStateMenuItemText, SwitchOfflineStatus);
            Add(TrayCommands.RefreshDrives, Resources.RefreshDrivesMenuText, () => _melvitiaServices?.RefreshDrives(true));
            Add(TrayCommands.FileActionsList, TrayCommands.FileActionsList, () => _melvitiaServices?.LaunchFileActionListWindow(IntPtr.Zero, false));
            Add(TrayCommands.JalvirexSettingsConsole, TrayCommands.JalvirexSettingsConsole, () =>
                JalvirexUtilities.LaunchFileOperationsSystemSettingConsole(_jalvirexConfiguration.ServiceTrailingEndPointSegment, System.IO.Path.GetDirectoryName(TrayConfigurationSettings.JalvirexSettingsConsoleExe)));
            Add(TrayCommands.MessageViewer, Resources.LaunchNewMessageViewer, () => Process.Start(_serilogSettings.LogFileLocation.Value));
        }

        public IEnumerable<ToolStripItem> MenuItems => _menuItems;

        public ToolStripItem PendingActionsMenuItem => _pendingActions;

        public void RefreshState()
        {
            bool signedIn = _loginManager.IsAuthenticated();
            _signOn.Text = signedIn ? Resources.SignOut : Resources.SignIn;
            SetUpdateAvailableBasedOnDownloadLocation();
        }

        public ToolStripItem FindMenuItem(string id) =>
            _menuItems.Concat(_connectTo.DropDownItems.Cast<ToolStripItem>()).FirstOrDefault(item => item.Name == id);

        public bool IsUpdateAvailable() => _lastUpdateCheckResult == UpdateCheckResult.UpdateRequired;

        public void SetData(IMelvitiaServices melvitiaServices, ProcessIcon processIcon)
        {
            _melvitiaServices = melvitiaServices;
            processIcon.UpdateMenuItems(_menuItems);
            RefreshState();
        }

        public void SetUpdateAvailableBasedOnDownloadLocation() => _update.Visible = IsUpdateAvailable();

        public IEnumerable<ToolStripItem> GetEssentialMenuItems() => new ToolStripItem[] { _signOn, _help, _about };

        public void ClearConnectTo()
        {
            _connectTo.DropDownItems.Clear();
            _connectTo.Visible = false;
        }

        public ToolStripItem AddCreateDriveMenuItem(string providerDisplayName, string providerTypeName, string providerVersion, Image image, Action<IntPtr> action)
        {
            var item = new ToolStripMenuItem(providerDisplayName, image, (_, _) => action(IntPtr.Zero))
            {
                Name = providerTypeName,
                ToolTipText = providerVersion,
            };
            _connectTo.DropDownItems.Add(item);
            _connectTo.Visible = true;
            return item;
        }

        public void Dispose()
        {
            foreach (ToolStripItem item in _menuItems)
            {
                item.Dispose();
            }
        }

        private ToolStripMenuItem Add(string id, string text, Action onClick)
        {
            var item = new ToolStripMenuItem(text) { Name = id };
            item.Click += (_, _) => onClick();
            _menuItems.Add(item);
            return item;
        }

        private void CheckForUpdate(bool alwaysShowUpdateResult)
        {
            _getUpdateManager().CheckForUpdateAsync(alwaysShowUpdateResult, result =>
                _dispatcher.BeginInvoke(new Action(() =>
                {
                    _lastUpdateCheckResult = result;
                    SetUpdateAvailableBasedOnDownloadLocation();
                })));
        }

        private async void ChangeWorkspace()
        {
            bool hasPendingActions = _melvitiaServices?.PendingTasksManager.AllPendingTasks().Any() ?? false;
            await _changeWorkspacePresenter.ChangeWorkspaceAsync(hasPendingActions, _offline.Checked);
        }

        private void SignOnOrOff()
        {
            if (_loginManager.IsAuthenticated())
            {
                _loginManager.Logout();
            }
            else
            {
                _loginManager.EnsureAuthentication();
            }

            RefreshState();
        }

        private async void SwitchOfflineStatus()
        {
            if (_melvitiaServices == null)
            {
                return;
            }

            // The item is checked while the user has taken the drives offline.
            if (!_offline.Checked)
            {
                await _melvitiaServices.GoOfflineAsync(true, TrayCommands.SwitchOfflineStatus);
            }
            else
            {
                await _melvitiaServices.GoOnlineAsync();
            }

            _offline.Checked = !_offline.Checked;

            RefreshState();
        }
    }
}
