/*
 * Uses a compare-and-swap flag so that only one caller at a time runs the recovery flow. The
 * dialog runs through the UI context, and its boolean result selects between deleting the user
 * config file and raising the application Exiting event. The flag is cleared at the end so that a
 * later failure can show the dialog again.
 */
using System.Globalization;
using System.Threading;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Implementations;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Presenters
{
    /// <summary>
    /// Presenter for the settings-save-failure dialog. Shown when a user/policy
    /// setting could not be persisted. It offers to reset preferences or to
    /// close the application.
    /// </summary>
    internal sealed class SettingsSaveFailurePresenter : ISettingsSaveFailurePresenter
    {
        private readonly IUserInterfaceContext _uiContext;
        private readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;
        private readonly IApplicationEventsInvoker _applicationEventsInvoker;
        private readonly IUserConfigFile _userConfigFile;
        private readonly ILogger _logger;

        /// <summary>
        /// 0 when idle and 1 while a recovery flow is running; it is changed only through
        /// Interlocked, so failure callbacks on different threads see the same value.
        /// </summary>
        private int _dialogInProgress;

        public SettingsSaveFailurePresenter(
            IUserInterfaceContext uiContext,
            IMessageBoxBuilderFactory messageBoxBuilderFactory,
            IApplicationEventsInvoker applicationEventsInvoker,
            IUserConfigFile userConfigFile,
            ILogger logger)
        {
            _uiContext = uiContext;
            _messageBoxBuilderFactory = messageBoxBuilderFactory;
            _applicationEventsInvoker = applicationEventsInvoker;
            _userConfigFile = userConfigFile;
            // Log entries are tagged with this presenter's name.
            _logger = logger.CreateContextLogger(nameof(SettingsSaveFailurePresenter));
        }

        public void ShowSettingsSaveFailedDialog()
        {
            // Re-entrancy guard: a second save failure while the dialog is up is ignored.
            if (Interlocked.CompareExchange(ref _dialogInProgress, 1, 0) != 0)
            {
                return;
            }

            // The dialog's result comes back from ExecuteOnUIThread; true means reset, and any
            // other result means close.
            bool resetAndRestart = _uiContext.ExecuteOnUIThread(ShowRecoveryDialog);

            if (resetAndRestart)
            {
                // "Reset preferences": restore built-in defaults by deleting the
                // user config file.
                _logger.LogInfo("User chose to reset preferences after a settings-save failure.");
                _userConfigFile.Delete();
            }
            else
            {
                // "Close application": request a graceful exit.
                _logger.LogInfo("User chose to close the application after a settings-save failure.");
                ApplicationEventsUtils.InvokeExiting(_applicationEventsInvoker, null, "SettingsSaveFailureClose", true);
            }

            // The flag is reset only after the chosen action, so failures raised while the file is
            // being deleted or the exit is being raised are still ignored.
            Interlocked.Exchange(ref _dialogInProgress, 0);
        }

        private bool ShowRecoveryDialog()
        {
            string productName = Melvitia.Branding.Properties.Resources.ProductNameShort;

            // The title, the three paragraphs and the close button label all format the product
            // short name into their resources. The close choice is a custom button typed as
            // Cancel, so choosing it gives a non-true result and takes the close path.
            IWindow window = _messageBoxBuilderFactory.Create()
                .AddTitle(string.Format(CultureInfo.CurrentUICulture, Resources.SettingsSaveFailureTitle, productName),
                          o => o.SetIcon(Resources.Status___Error))
                .AddText(string.Format(CultureInfo.CurrentUICulture, Resources.SettingsSaveFailureText1, productName))
                .AddText(string.Format(CultureInfo.CurrentUICulture, Resources.SettingsSaveFailureText2, productName))
                .AddText(string.Format(CultureInfo.CurrentUICulture, Resources.SettingsSaveFailureText3, productName))
                .BringToFrontOnShow()
                .AddOkButton(o => o.SetText(Resources.SettingsSaveFailureResetButton))
                .AddButton(o => o
                    .SetText(string.Format(CultureInfo.CurrentUICulture, Resources.SettingsSaveFailureCloseButton, productName))
                    .SetButtonType(MessageBoxBuilder.ButtonType.Cancel))
                .Build();

            // OK = Reset preferences; Cancel/close = Close application.
            return window.ShowDialog() == true;
        }
    }
}
