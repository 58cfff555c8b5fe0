using System;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Utilities;

namespace Melvitia.Applications.Tray.Presenters
{
    /// <summary>
    /// Welcome Dialog Presenter.
    /// Show the Dialog if it hasn't already been shown and the current user settings do not mark it as having been already shown.
    /// Release resources when the dialog is closed.
    /// </summary>
    internal class WelcomeDialogPresenter : IWelcomeDialogPresenter
    {
        private bool? _welcomeDialogHasBeenShown;
        private IWindow? _welcomeDialog;
        private readonly IAutodeskUserSettings _autodeskUserSettings;
        private readonly IWelcomeDialogFactory _welcomeDialogFactory;

        /// <summary>
        /// The welcome dialog presenter constructor
        /// </summary>
        /// <param name="autodeskUserSettings">The current user settings service</param>
        /// <param name="welcomeDialogFactory">The welcome dialog factory.</param>
        public WelcomeDialogPresenter(IAutodeskUserSettings autodeskUserSettings, IWelcomeDialogFactory welcomeDialogFactory)
        {
            Check.IsNotNull(autodeskUserSettings, nameof(autodeskUserSettings));
            Check.IsNotNull(welcomeDialogFactory, nameof(welcomeDialogFactory));

            _autodeskUserSettings = autodeskUserSettings;
            _welcomeDialogFactory = welcomeDialogFactory;
            _welcomeDialog = null;
        }

        /// <summary>
        /// Determines if the welcome dialog has already been shown.
        /// Displays it, if it hasn't already been shown.
        /// </summary>
        /// <returns>True if it shows the dialog or else returns false.</returns>
        public bool Show()
        {
            // Settings are read once; after that the cached value is used.
            _welcomeDialogHasBeenShown ??= _autodeskUserSettings.WelcomeDialogHasBeenShown;

            if (_welcomeDialogHasBeenShown.Value == true)
            {
                return false; // Tried to show it, but it was in fact already shown, do nothing.
            }
            // Both flags are set before showing, so a nested or later Show call returns false even
            // if the dialog is closed straight away.
            _welcomeDialogHasBeenShown = true; // save in memory that it was shown at least once.

            _autodeskUserSettings.WelcomeDialogHasBeenShown = true; // Save in the user settings that it was shown at least once.
            _welcomeDialog = _welcomeDialogFactory.CreateWelcomeDialog();
            // Closing the window runs Close, which unhooks the handler and clears the field.
            _welcomeDialog.Closed += Close;
            // Blocks until the dialog is closed.
            _welcomeDialog.ShowDialog();
            return true;
        }

        private void Close(object? sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Performs Cleanup, if a dialog is open, closes it.
        /// </summary>
        public void Close()
        {
            // Safe to call more than once: after the first call the field is null and nothing
            // happens.
            if (_welcomeDialog != null)
            {
                _welcomeDialog.Closed -= Close;
                // Only a visible window is closed, so Close called from the Closed event does not
                // close it again.
                if (_welcomeDialog.IsVisible)
                {
                    _welcomeDialog.Close();
                }

                _welcomeDialog = null;
            }
        }

    }
}
