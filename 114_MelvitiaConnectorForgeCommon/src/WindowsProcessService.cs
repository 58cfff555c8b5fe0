/*
 * Implements the process service on Windows with WinForms and task dialogs. Copying a link puts
 * the URL on the clipboard as text with configured retries, and if that fails an error message box
 * is shown through an out-of-process dialog context. The duplicate-hub warning is a task dialog
 * whose clicked hyperlinks are opened with Process.Start. Holding Shift requests the environment
 * switcher.
 */
namespace Melvitia.Connector.Forge.Common
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Autodesk.Common.Windows.Controls.TaskDialog;
    using Autodesk.Common.Windows.Utils;
    using Autodesk.Common.Windows.Win32;
    using Autodesk.DesktopConnector.DataSources.API.Common;

    internal class WindowsProcessService : IProcessService
    {
        public void ExecuteCopyToClipboard(Uri url, string itemId, IntPtr parentHwnd, int clipboardRetryTimes, int clipboardRetryDelay,
            string copyLinkFailedText, string productName, string copyLinkFailedTitle)
        {
            // Packs the URL under the plain Text clipboard format.
            var dataObject = new DataObject(DataFormats.Text, url);

            CopyToClipboard(dataObject, parentHwnd, clipboardRetryTimes, clipboardRetryDelay, copyLinkFailedText, productName, copyLinkFailedTitle);
        }

        public void RunOutOfProcessDialog(ExecutionContext executionContext, string duplicateHubDialogTitle, string message, string dialogContent)
        {
            // Visual-style theming is switched on only within this using block, around creating
            // and showing the task dialog.
            using (new EnableThemingInScope(true))
            {
                OutOfProcessDialogContext.Run(executionContext.ParentWindowHandle, OutOfProcessDialogContext.WindowModality.ParentWindow, parentToUse =>
                {
                    // Warning icon with a single OK button. AllowDialogCancellation lets Escape or
                    // the close button dismiss the dialog, and hyperlinks in the content are
                    // routed to the callback.
                    var dialog = new TaskDialog()
                    {
                        WindowTitle = duplicateHubDialogTitle,
                        MainInstruction = message,
                        Content = dialogContent,
                        EnableHyperlinks = true,
                        Callback = DuplicateHubDialogCallback,
                        MainIcon = TaskDialogIcon.Warning,
                        AllowDialogCancellation = true,
                        CommonButtons = TaskDialogCommonButtons.Ok,
                        PositionRelativeToWindow = true
                    };

                    // Shown against the execution context's parent handle, not the parentToUse
                    // value passed into the lambda.
                    dialog.Show(executionContext.ParentWindowHandle);
                });
            }
        }

        public bool ShowEnvSwitcher()
        {
            // Compares all modifiers at once, so it is true only while Shift alone is held;
            // Shift+Ctrl yields a different value and returns false.
            return Control.ModifierKeys == Keys.Shift;
        }

        /// <summary>
        /// Acts only on hyperlink-click notifications, passing the link target straight to
        /// Process.Start. Every notification returns false.
        /// </summary>
        private static bool DuplicateHubDialogCallback(ActiveTaskDialog taskDialog, TaskDialogNotificationArgs args, object callbackData)
        {
            if (args.Notification == TaskDialogNotification.HyperlinkClicked)
            {
                Process.Start(args.Hyperlink);
            }

            return false;
        }

        private static void CopyToClipboard(DataObject dataObject, IntPtr parentHwnd, int clipboardRetryTimes, int clipboardRetryDelay,
            string copyLinkFailedText, string productName, string copyLinkFailedTitle)
        {
            try
            {
                // The true argument keeps the data on the clipboard after the process exits. The
                // call retries up to clipboardRetryTimes times, waiting clipboardRetryDelay
                // milliseconds between tries, and throws ExternalException if every try fails.
                Clipboard.SetDataObject(dataObject, true, clipboardRetryTimes, clipboardRetryDelay);
            }
            catch (ExternalException)
            {
                // Reached only after all retries fail. The message box is shown inside an
                // out-of-process dialog context that is modal to the given parent window.
                void parentWndShowFailedMessage(WindowHandleWrapper parentWnd)
                {
                    ShowCopyToClipboardFailureMessage(parentWnd, copyLinkFailedText, productName, copyLinkFailedTitle);
                }

                OutOfProcessDialogContext.Run(parentHwnd, OutOfProcessDialogContext.WindowModality.ParentWindow,
                    parentWndShowFailedMessage);
            }
        }

        private static void ShowCopyToClipboardFailureMessage(IWin32Window parentWindow, string copyLinkFailedText, string productName, string copyLinkFailedTitle)
        {
            // copyLinkFailedText is a format string whose {0} receives productName; a placeholder
            // index above {0} makes string.Format throw FormatException.
            string messageText = string.Format(CultureInfo.CurrentCulture, copyLinkFailedText, productName);
            MessageBox.Show(parentWindow, messageText, copyLinkFailedTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
