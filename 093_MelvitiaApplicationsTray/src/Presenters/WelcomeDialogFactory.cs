/*
 * Builds a new topmost, screen-centred welcome window with its own view model, prepares it for
 * hosting inside a WinForms application, and returns it wrapped as an IWindow.
 */
using System;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.WelcomeDialog;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Controls;

namespace Melvitia.Applications.Tray.Presenters
{
    internal sealed class WelcomeDialogFactory : IWelcomeDialogFactory
    {
        private readonly ILoginManager _loginManager;
        private readonly IShowUrlCommandFactory _showUrlCommandFactory;

        public WelcomeDialogFactory(ILoginManager loginManager, IShowUrlCommandFactory showUrlCommandFactory)
        {
            // Both dependencies are required, and a null argument throws ArgumentNullException.
            _loginManager = loginManager ?? throw new ArgumentNullException(nameof(loginManager));
            _showUrlCommandFactory = showUrlCommandFactory ?? throw new ArgumentNullException(nameof(showUrlCommandFactory));
        }

        public IWindow? CreateWelcomeDialog()
        {
            var dialog = new WelcomeDialog(new WelcomeDialogViewModel(_loginManager, _showUrlCommandFactory))
            {
                Topmost = true,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
            };

            // Sets up the WPF window so it can run when the application is hosted in WinForms.
            WpfWinformsInterop.SetupWpfWindowToHostInWinforms(dialog);

            return new WindowWrapper(dialog);
        }
    }
}
