/*
 * Shows two native task dialogs about a user configuration file that cannot be read. One asks
 * whether to reset preferences or close, and returns true only when reset is chosen. The other
 * only informs that deleting the file failed and the application is shutting down, optionally
 * naming the file's path. All text comes from resources formatted with the product name.
 */
using System;
using System.Globalization;
using Autodesk.Common.Windows.Controls.TaskDialog;
using Melvitia.Branding.Properties;

namespace Melvitia.Applications.Tray.Presenters
{
    /// <summary>
    /// Presents the user a recovery prompt when User.config exists but cannot be loaded.
    /// </summary>
    internal sealed class UserConfigReadFailurePresenter : IUserConfigReadFailurePresenter
    {
        /// <summary>
        /// Custom button IDs; the task dialog returns the ID of the pressed button, which is
        /// compared with these values.
        /// </summary>
        private const int ResetPreferencesResult = 101;
        private const int CloseResult = 102;

        public bool PromptToDeleteOrStopLoading()
        {
            string productName = Resources.ProductNameShort;
            // Three resource paragraphs, each given the short product name, separated by one blank
            // line.
            string body = string.Join(
                Environment.NewLine + Environment.NewLine,
                string.Format(
                    CultureInfo.CurrentCulture,
                    Properties.Resources.UserConfigReadFailureText1,
                    productName),
                string.Format(
                    CultureInfo.CurrentCulture,
                    Properties.Resources.UserConfigReadFailureText2,
                    productName),
                string.Format(
                    CultureInfo.CurrentCulture,
                    Properties.Resources.SettingsSaveFailureText3,
                    productName));

            TaskDialog taskDialog = new TaskDialog
            {
                WindowTitle = Resources.ProductName,
                MainInstruction = string.Format(CultureInfo.CurrentCulture, Properties.Resources.UserConfigReadFailureTitle, productName),
                Content = body,
                MainIcon = TaskDialogIcon.Error,
                Buttons = new[]
                {
                    new TaskDialogButton(ResetPreferencesResult, Properties.Resources.SettingsSaveFailureResetButton),
                    new TaskDialogButton(CloseResult, string.Format(CultureInfo.CurrentCulture, Properties.Resources.SettingsSaveFailureCloseButton, productName))
                }
            };

            // No owner window handle is passed. Only the reset button's ID, 101, gives true; the
            // close button or any other dismissal gives false.
            return (int)taskDialog.Show(IntPtr.Zero) == ResetPreferencesResult;
        }

        public void ShowDeleteFailedShuttingDown(string configFilePath)
        {
            string productName = Resources.ProductNameShort;
            string body = string.Format(CultureInfo.CurrentCulture, Properties.Resources.UserConfigDeleteFailedShutdownText, productName);

            // The location paragraph is appended only when a non-empty path is given; null or
            // empty leaves the body as the single message.
            if (!string.IsNullOrEmpty(configFilePath))
            {
                body += Environment.NewLine + Environment.NewLine + string.Format(CultureInfo.CurrentCulture, Properties.Resources.UserConfigFileLocationLabel, configFilePath);
            }

            TaskDialog taskDialog = new TaskDialog
            {
                WindowTitle = Resources.ProductName,
                MainInstruction = string.Format(CultureInfo.CurrentCulture, Properties.Resources.UserConfigDeleteFailedTitle, productName),
                Content = body,
                MainIcon = TaskDialogIcon.Error,
                Buttons = new[]
                {
                    new TaskDialogButton(CloseResult, string.Format(CultureInfo.CurrentCulture, Properties.Resources.SettingsSaveFailureCloseButton, productName))
                }
            };

            // The result is ignored because the only button is Close.
            taskDialog.Show(IntPtr.Zero);
        }
    }
}
