/*
 * Handles the support diagnostics job command. It shows no dialog beforehand; afterwards it copies
 * the diagnostics text to the clipboard and confirms this with a message box.
 */
using System;
using System.Windows;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.JobCommands;
using Forms = System.Windows.Forms;

namespace Melvitia.Applications.Tray.Presenters.JobContextMenuPresenters
{
    internal class SupportDiagnosticsPresenter : IJobContextMenuPresenter
    {
        private readonly IUserInterfaceContext _userInterfaceContext;
        
        public SupportDiagnosticsPresenter(IUserInterfaceContext userInterfaceContext)
        {
            _userInterfaceContext = userInterfaceContext;

            DisplayUiFunction = null;
            PostExecutionAction = CopySupportDiagnosticsToClipboard;
            // The command is visible only when Shift is the sole modifier held, because the check
            // uses equality and so Shift with Ctrl fails. The tray configuration flag must also be
            // on, and both values are read each time the delegate runs.
            VisibilityModifier = () =>
                Forms.Control.ModifierKeys == Forms.Keys.Shift
                && TrayConfigurationSettings.EnableShiftRightClickTrayMenu;
        }

        public JobCommandId JobCommandId
        {
            get
            {
                return JobCommandId.SupportDiagnostics;
            }
        }

        public Func<object, object> DisplayUiFunction { get; }
        public Action<object> PostExecutionAction { get; }
        public Func<bool> VisibilityModifier { get; }

        private void CopySupportDiagnosticsToClipboard(object supportDiagnostics)
        {
            // Results that are not strings are dropped silently.
            if (supportDiagnostics is string supportDiagnosticsText)
            {
                _userInterfaceContext.ExecuteOnUIThread(
                    () =>
                    {
                        // The WPF clipboard needs an STA thread; the copy runs inside the
                        // UI-thread callback and before the confirmation box is shown.
                        Clipboard.SetText(supportDiagnosticsText);
                        // DefaultDesktopOnly shows the box on the active desktop without an owner
                        // window.
                        MessageBox.Show(
                            Resources.SupportDiagnosticsOnClipboard, 
                            Resources.HomeScreenContextMenu_SupportDetails,
                            MessageBoxButton.OK,
                            MessageBoxImage.Asterisk,
                            MessageBoxResult.Cancel,
                            MessageBoxOptions.DefaultDesktopOnly);
                    });
            }
        }
    }
}
