/*
 * Shows the tray's update dialog and keeps at most one such window: the first call builds and
 * shows it, and later calls reuse the open one and refresh its content. Each request is passed
 * with the main dispatcher to DispatcherUtil. The window's Closed event clears
 * _activeUpdateSoftwareDialog, which also drives IsCheckForUpdateDialogShown. Null instructions
 * switch the dialog to its collecting-status mode, and a positive AutoDismissSeconds closes it
 * later.
 */
using Melvitia.Applications.Tray.Dialogs;
using Melvitia.Common.Utilities;
using System;
using System.Threading.Tasks;
using System.Windows.Interop;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Utils;
using System.Windows.Threading;
using static Melvitia.Common.Utilities.Controls.WpfWinformsInterop;

namespace Melvitia.Applications.Tray.Updates
{
    internal sealed class UpdateDialogPresenter : IUpdateDialogPresenter, IDisposable
    {
        /// <summary>
        /// This is null whenever no dialog is open; it is set on creation and reset by the Closed
        /// handler.
        /// </summary>
        private UpdateSoftwareDialog _activeUpdateSoftwareDialog = null;
        private readonly Dispatcher _mainDispatcher;
        private readonly WindowWrapper _parentWindow;

        public UpdateDialogPresenter(Dispatcher mainDispatcher, WindowWrapper parentWindow)
        {
            _mainDispatcher = mainDispatcher;
            _parentWindow = parentWindow;
        }

        public bool IsCheckForUpdateDialogShown => _activeUpdateSoftwareDialog != null;

        public void ShowDialog(UpdateInstructions updateInfo)
        {
            ShowDialogInternal(updateInfo);
        }

        private void ShowDialogInternal(UpdateInstructions updateInfo)
        {
            Action showDialogAction = () => ShowDialogInternalAction(updateInfo);
            DispatcherUtil.DispatcherCheckAccessAndBeginInvokeIfNecessary(_mainDispatcher, showDialogAction);
        }

        private void ShowDialogInternalAction(UpdateInstructions updateInfo)
        {
            var showDialog = false;

            if (_activeUpdateSoftwareDialog == null)
            {
                _activeUpdateSoftwareDialog = new UpdateSoftwareDialog();
                WpfWinformsInterop.SetupWpfWindowToHostInWinforms(_activeUpdateSoftwareDialog);
                // Without this reset, a closed window would be reused and
                // IsCheckForUpdateDialogShown would stay true.
                _activeUpdateSoftwareDialog.Closed += (e, s) => _activeUpdateSoftwareDialog = null;

                var parentInteropHelper = new WindowInteropHelper(_activeUpdateSoftwareDialog);
                // Sets the parent window as the WPF owner through its handle, so the dialog is
                // tied to that window.
                parentInteropHelper.Owner = _parentWindow.Handle;
                showDialog = true;
            }

            if (updateInfo == null)
            {
                _activeUpdateSoftwareDialog.EnterCollectingStatusMode();
            }
            else
            {
                _activeUpdateSoftwareDialog.UpdateData(
                    updateInfo.StatusTitle,
                    updateInfo.DownloadButtonlabel,
                    updateInfo.LatestInstallPage,
                    updateInfo.AdditionalInformationButtonLabel,
                    updateInfo.AdditionalInformationContent,
                    updateInfo.UpdateMessage,
                    null);
            }

            if (showDialog)
            {
                _activeUpdateSoftwareDialog.Show();
            }
            else
            {
                _activeUpdateSoftwareDialog.Refresh();
            }

            // Null instructions give 0, which starts no timer; 30 closes the dialog about 30
            // seconds after this call.
            StartAutoDismissTimer(updateInfo?.AutoDismissSeconds ?? 0);
        }

        private void StartAutoDismissTimer(int autoDismissSeconds)
        {
            if (autoDismissSeconds <= 0)
            {
                return;
            }
            
            async void dismissDialogAfterSeconds()
            {
                await Task.Delay(TimeSpan.FromSeconds(autoDismissSeconds));
                // Closes whichever dialog is active when the delay ends; if none is open, nothing
                // happens.
                _activeUpdateSoftwareDialog?.Close();
            }
            
            dismissDialogAfterSeconds();
        }

        public void Dispose()
        {
            // Closing also fires the Closed handler, which clears the field.
            _activeUpdateSoftwareDialog?.Close();
        }
    }
}
