using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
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
using Melvitia.Common.Utilities.Configuration;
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
            Add(TrayCommands.SendFeedback, Resources.SendFeedbackMenuItemText, () => SendFeedbackPageLauncher.ShowFeedbackPage(
                TrayConfigurationSettings.SendFeedbackUserVoicePageUrl, TrayConfigurationSettings.TrayPrivacyPolicyUrl,
                _loginManager.DisplayName, _loginManager.EmailAddress, CultureInfo.CurrentUICulture.Name));
            Add(TrayCommands.PrivacySettings, Resources.CustomerInvolvementProgramMenuItemText, () => new AdpOptInPresenter().DisplayOptInDialog());

            // The sign-in environment is shown (not clicked) outside production, as its command is.
            var signOnEnvironment = Add(TrayCommands.SignOnEnvironment, TrayConfigurationSettings.EnvironmentFriendlyName ?? _loginManager.Environment.ToString(), () => { });
            signOnEnvironment.Enabled = false;
            signOnEnvironment.Visible = _loginManager.Environment != Melvitia.Common.Contracts.Currency.SingleSignOnEnvironment.Production;

            // Shift-click items: their commands click them while hidden.
            Add(TrayCommands.DiagnosticsMode, Resources.DiagnosticModeMenuItemText, () => Process.Start(TrayConfigurationSettings.DiagnosticsExe)).Visible = false;
            Add(TrayCommands.JalvirexTestHarness, Resources.JALVIREXTestHarness, () => Process.Start(TrayConfigurationSettings.JalvirexTestHarnessExe)).Visible = false;
            Add(TrayCommands.ProcessViewer, Resources.DMProcessViewerItemText, () => Process.Start(TrayConfigurationSettings.DmProcessViewerExe)).Visible = false;

            // Crash-report tests: shown only when the settings turn the test mode on, as their commands are.
            var cerTestMode = ExeConfigurationManager.GetAppSetting("CER.Test.Enabled");
            var cerTestEnabled = !string.IsNullOrEmpty(cerTestMode) && !cerTestMode.Equals("false", StringComparison.OrdinalIgnoreCase);
            Add(TrayCommands.CrashTask, "CER Crash Task", () => Task.Run(() => throw new InvalidOperationException(TrayCommands.CrashTask))).Visible = cerTestEnabled;
            Add(TrayCommands.CrashThread, "CER CrashThread", () => new Thread(() => throw new InvalidOperationException(TrayCommands.CrashThread)).Start()).Visible = cerTestEnabled;
            Add(TrayCommands.CrashUIThread, "CER Crash UI Thread", () => throw new InvalidOperationException(TrayCommands.CrashUIThread)).Visible = cerTestEnabled;
            Add(TrayCommands.CrashDispatcher, "CER Crash Dispatcher", () => _dispatcher.BeginInvoke(new Action(() => throw new InvalidOperationException(TrayCommands.CrashDispatcher)))).Visible = cerTestEnabled;
            Add(TrayCommands.GarbageCollect, "CER Garbage Collect", () => GC.Collect()).Visible = cerTestEnabled;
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
