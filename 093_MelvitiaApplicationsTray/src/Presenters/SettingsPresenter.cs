/*
 * Shows the settings window as a single instance. One view model is built in the constructor and
 * reused for every window. The window itself is created on demand and dropped when it closes.
 */
using System;
using System.Windows;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Controls;
using Melvitia.NamespaceExtension.Contracts;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Applications.Tray.Presenters
{
    internal class SettingsPresenter: ISettingsPresenter
    {
        /// <summary>
        /// Non-null only while a window is open; the Closed handler resets it so that the next show
        /// builds a fresh window.
        /// </summary>
        private SettingsDialog _settingsDialog;
        private readonly SettingsDialogViewModel _settingsDialogViewModel;

        public SettingsPresenter(IShowUrlCommandFactory showUrlCommandFactory, INseSettings nseSettings)
        {
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));
            Check.IsNotNull(nseSettings, nameof(nseSettings));
            _settingsDialogViewModel = new SettingsDialogViewModel(showUrlCommandFactory, nseSettings);
        }

        public void ShowSettingsDialog()
        {
            // If the window is already open, this call brings it forward and restores it from
            // minimized instead of opening a second one.
            if (_settingsDialog != null)
            {
                _settingsDialog.Activate();
                if (_settingsDialog.WindowState == WindowState.Minimized)
                {
                    _settingsDialog.WindowState = WindowState.Normal;
                }
            }
            else
            {
                _settingsDialog = new SettingsDialog(_settingsDialogViewModel);
                WpfWinformsInterop.SetupWpfWindowToHostInWinforms(_settingsDialog);
                // Subscribed before ShowDialog, which does not return until the window has closed,
                // so the Closed cleanup has already run by the time ShowDialog returns.
                _settingsDialog.Closed += SettingsDialog_Closed;
                _settingsDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Unsubscribes so the closed window holds no reference back to this presenter, then clears
        /// the field so a later show creates a new window.
        /// </summary>
        private void SettingsDialog_Closed(object sender, EventArgs e)
        {
            if (_settingsDialog != null)
            {
                _settingsDialog.Closed -= SettingsDialog_Closed;
                if (_settingsDialog.IsVisible)
                {
                    _settingsDialog.Close();
                }
                _settingsDialog = null;
            }
        }
    }
}
