/*
 * Runs the diagnostic logs command from the UI. Execute starts zip creation on a background task
 * and shows a cancellable progress dialog that closes itself when the task finishes. It then shows
 * a warning with collection details if any, followed by a success dialog that offers to open the
 * output folder. A DiagnosticLogsCreationException shows an error dialog instead. Every dialog
 * shares one callback, which records the open dialog in a static field so a repeat call brings it
 * to the front instead of starting a second run.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Autodesk.Common.Windows.Controls.TaskDialog;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.FileCollector;

namespace Melvitia.DiagnosticLogs
{
    public sealed class DiagnosticLogsUICommand : IDiagnosticLogsUICommand
    {
        public DiagnosticLogsUICommand(
            IDiagnosticLogsCreator diagnosticLogsCreator,
            string diagnosticLogsDir,
            string productName,
            Icon icon)
        {
            Check.IsNotNull(diagnosticLogsCreator, nameof(diagnosticLogsCreator));
            Check.IsNotNullOrWhitespace(diagnosticLogsDir, nameof(diagnosticLogsDir));
            Check.IsNotNullOrWhitespace(productName, nameof(productName));
            Check.IsNotNull(icon, nameof(icon));

            _diagnosticLogsCreator = diagnosticLogsCreator;
            _diagnosticLogsDir = diagnosticLogsDir;
            _productName = productName;
            _icon = icon;
        }

        public void Execute()
        {
            // A dialog from an earlier call is still open, so it is brought to the front and no
            // new run starts. Because the field is static, this holds across all instances.
            if (_activeTaskDialog != null)
            {
                _activeTaskDialog.Activate();
                return;
            }

            // Covers the moments when a run is under way but no dialog is recorded, such as before
            // the first dialog is constructed or between the progress and result dialogs.
            if (_commandIsActive)
            {
                return;
            }
            _commandIsActive = true;

            try
            {
                // Zip creation runs on a thread pool thread so the progress dialog can be shown
                // and animated on the calling thread meanwhile.
                var genZipTask = Task.Run(GenerateDiagnosticLogsZip);

                // Show returns the ID of the button that closed the dialog: Cancel from the user,
                // or the automatic OK click once the task has completed.
                if (!ShowAutoClosingDiagnosticsLogProgressDialog(genZipTask))
                    return; // User cancelled before logs were saved

                // The dialog closed on its own, so the task has finished. The value is null on
                // success, or the collection exception returned by the creator.
                Exception createZipException = genZipTask.GetSynchronousResult();
                if (createZipException != null)
                {
                    ShowDiagnosticsLogFileCollectionWarningDialog(createZipException);
                }

                // Either wasn't an error or it was only a file collection error, so still show the success dialog with
                // a warning that there may be logs missing
                ShowDiagnosticsLogSuccessDialog(_diagnosticLogsDir);
            }
            catch (DiagnosticLogsCreationException ex)
            {
                ShowDiagnosticsLogErrorDialog(ex);
            }
            finally
            {
                // Clearing both fields in finally lets the next call start a new run, including
                // after a cancel or an exception.
                _activeTaskDialog = null;
                _commandIsActive = false;
            }
        }

        private Exception GenerateDiagnosticLogsZip()
        {
            // Each run gets a time-stamped name, so runs in different seconds write separate zips
            // into the same directory.
            string zipFileName = ZipFileNameBasedOnCurrentDateAndTime();
            return _diagnosticLogsCreator.GenerateDiagnosticLogsZip(_diagnosticLogsDir, zipFileName);
        }

        private static string ZipFileNameBasedOnCurrentDateAndTime()
        {
            // Time parts are separated by dashes because colons are not allowed in Windows file
            // names; a time of 14:05:09 appears as 14-05-09.
            string nowDateStr = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.CurrentCulture);
            return string.Format(CultureInfo.CurrentCulture, _diagnosticLogsZipFilenameFormat, nowDateStr);
        }

        /// <summary>
        /// Builds a dialog with only a Close button and keeps the details text collapsed behind a
        /// show/hide toggle in the footer. The warning and error dialogs both use it.
        /// </summary>
        private void ShowTaskExpansionDetailsDialog(
            string mainText,
            TaskDialogIcon mainIcon,
            string detailsText,
            int width)
        {
            var td = CreateTaskDialog();
            td.MainInstruction = mainText;
            td.MainIcon = mainIcon;
            td.CommonButtons = TaskDialogCommonButtons.Close;
            td.Width = (uint)width;
            td.Footer = Properties.Resources.CtrlCToCopyDialogText;
            td.ExpandedByDefault = false;
            td.CollapsedControlText = Properties.Resources.ShowDetails;
            td.ExpandedControlText = Properties.Resources.HideDetails;
            td.ExpandedInformation = detailsText;
            td.ExpandFooterArea = true;

            td.Show();
        }

        private static string GetTextForFileCollectorException(FileCollectorException ex)
        {
            Exception innerEx = ex.InnerException;
            return innerEx == null ? ex.ToString() : innerEx.ToString();
        }

        /// <summary>
        /// Unwraps AggregateExceptions recursively. A single inner exception is shown as if it
        /// stood alone, with no numbered header. Several are listed in turn, each headed by its
        /// position from the numbered format string and followed by a blank line, so two inner
        /// exceptions give blocks numbered 1 and 2.
        /// </summary>
        private static string GetTextForFileCollectorExceptions(Exception ex)
        {
            if (ex is FileCollectorException fileCollectorEx)
                return GetTextForFileCollectorException(fileCollectorEx);

            if (ex is AggregateException aggEx)
            {
                var innerExceptions = aggEx.InnerExceptions;
                if (innerExceptions.Count == 1)
                    return GetTextForFileCollectorExceptions(innerExceptions[0]);

                int exceptionCount = 0;
                var sb = new StringBuilder();
                foreach (var innerEx in innerExceptions)
                {
                    sb.AppendFormat(
                        CultureInfo.CurrentCulture,
                        Properties.Resources.ExceptionNumberFormatString,
                        ++exceptionCount);
                    string exDetails = GetTextForFileCollectorExceptions(innerEx);
                    sb.AppendLine(exDetails);
                    sb.AppendLine();
                }
                return sb.ToString();
            }

            // Required as a catchall in unexpected cases where users can still deduce what was happening by the call
            // stack. Otherwise the details may be lost or the erroneous unexpectedness may be hidden.
            return ex.ToString();
        }

        /// <summary>
        /// Shown before the success dialog, so the user sees what could not be collected and still
        /// learns where the zip was written.
        /// </summary>
        private void ShowDiagnosticsLogFileCollectionWarningDialog(Exception fileCollectionException)
        {
            string exceptions = GetTextForFileCollectorExceptions(fileCollectionException);

            ShowTaskExpansionDetailsDialog(
                Properties.Resources.DiagnosticLogFileCollectionWarning,
                TaskDialogIcon.Warning,
                exceptions,
                250);
        }

        private void ShowDiagnosticsLogErrorDialog(DiagnosticLogsCreationException ex)
        {
            // The outmost DiagnosticLogsCreationException would just have a low-level message wrapped in a standard
            // message that doesn't show any process progress info, so we get the inner exception if there is one
            // so we can see the disk state during the failure and why it might have failed
            string exceptionInfo = (ex.InnerException ?? ex).ToString();

            ShowTaskExpansionDetailsDialog(
                Properties.Resources.DiagnosticLogZipFileCreationError,
                TaskDialogIcon.Error,
                exceptionInfo,
                250);
        }

        /// <summary>
        /// Each dialog gets the shared title and callback, is allowed to be cancelled without a
        /// Cancel button, and has its own TaskDialogCallbackData. Handlers attached to one dialog's
        /// Create event therefore never fire for another dialog.
        /// </summary>
        private TaskDialog CreateTaskDialog()
        {
            return new TaskDialog
            {
                WindowTitle = Properties.Resources.DiagnosticLogFilesDialogTitle,
                AllowDialogCancellation = true,
                Callback = TaskDialogCallback,
                CallbackData = new TaskDialogCallbackData()
            };
        }

        /// <summary>
        /// Holds per-dialog handlers for the Created notification. The progress dialog uses it to
        /// attach its marquee and auto-close behaviour before Show.
        /// </summary>
        private class TaskDialogCallbackData
        {
            public event Action<ActiveTaskDialog> Create;

            public void OnCreate(ActiveTaskDialog activeTaskDialog) => Create?.Invoke(activeTaskDialog);
        }

        private static TaskDialogCallbackData CastCallbackData(object callbackData) =>
            callbackData as TaskDialogCallbackData;

        /// <summary>
        /// DialogConstructed stores the dialog in the static _activeTaskDialog and sets both icons.
        /// Created runs the handlers attached to this dialog's callback data. Destroyed clears the
        /// field, so Execute and the auto-close handler can tell that no dialog is open.
        /// </summary>
        private bool TaskDialogCallback(
            ActiveTaskDialog taskDialog,
            TaskDialogNotificationArgs args,
            object callbackData)
        {
            switch (args.Notification)
            {
                case TaskDialogNotification.DialogConstructed:
                    _activeTaskDialog = taskDialog;
                    taskDialog.SetSmallIcon(_icon);
                    taskDialog.SetBigIcon(_icon);
                    break;

                case TaskDialogNotification.Created:
                    CastCallbackData(callbackData)?.OnCreate(taskDialog);
                    break;

                case TaskDialogNotification.Destroyed:
                    _activeTaskDialog = null;
                    break;

                default:
                    // Do nothing. Unhandled notifications don't have injected code associated w/ them. So we don't
                    // need to handle them. For more information about these callbacks, see this page in
                    // the TaskDialogIndirect documentation:
                    //
                    // http://msdn.microsoft.com/en-us/library/bb787473(VS.85).aspx
                    break;
            }

            return false; // don't override closing to always return false.
        }

        /// <summary>
        /// Returns false only when Show reports ID_CANCEL, which covers the Cancel button and
        /// dialog cancellation; the automatic OK click gives true.
        /// </summary>
        private bool ShowAutoClosingDiagnosticsLogProgressDialog(Task task)
        {
            var td = CreateTaskDialog();
            td.MainInstruction = string.Format(
                CultureInfo.CurrentCulture,
                Properties.Resources.DiagnosticLogFilesDialogProgressText);
            td.MainIcon = TaskDialogIcon.Information;
            td.CommonButtons = TaskDialogCommonButtons.Cancel;
            td.Width = _dialogWidth;

            AutoCloseDialogWhenTaskIsCompleted(td, task);
            ShowMarqueeProgressBar(td);

            var result = td.Show();
            return result != ID_CANCEL;
        }

        /// <summary>
        /// The handler awaits the task once the native dialog exists, then closes the dialog by
        /// clicking OK.
        /// </summary>
        private static void AutoCloseDialogWhenTaskIsCompleted(TaskDialog taskDialog, Task task)
        {
            CastCallbackData(taskDialog.CallbackData).Create += async (activeTaskDialog) =>
            {
                // The handle is captured before awaiting so it can be compared with whichever
                // dialog is active when the task ends.
                var handle = activeTaskDialog.Handle;
                try
                {
                    await task;
                }
                catch (Exception)
                {
                    // The task's outcome is read by Execute after the dialog closes.
                }
                // Clicks only if this same dialog is still active. After a user cancel, Destroyed
                // has already cleared the field, so no click is sent to a closed dialog.
                if (handle == _activeTaskDialog?.Handle)
                    activeTaskDialog.ClickButton(ID_OK); // user hasn't closed this dialog yet
            };
        }

        /// <summary>
        /// Turns on the indeterminate bar. Its animation is started by SetProgressBarMarquee in the
        /// Create handler, once the native dialog exists.
        /// </summary>
        private static void ShowMarqueeProgressBar(TaskDialog taskDialog)
        {
            taskDialog.ShowMarqueeProgressBar = true;
            var callbackData = CastCallbackData(taskDialog.CallbackData);
            const int speed = 30; // 30 ms
            callbackData.Create += (ActiveTaskDialog activeTaskDialog)
                => activeTaskDialog.SetProgressBarMarquee(true, speed);
        }

        private void ShowDiagnosticsLogSuccessDialog(string logDestDir)
        {
            var td = CreateTaskDialog();
            td.MainInstruction = string.Format(
                CultureInfo.CurrentCulture,
                Properties.Resources.DiagnosticLogFilesDialogText,
                _productName);
            td.MainIcon = TaskDialogIcon.Information;
            td.CommonButtons = TaskDialogCommonButtons.Close;
            td.Width = _dialogWidth;

            // ID 101 lies outside the common button IDs such as ID_OK and ID_CANCEL, so the value
            // Show returns identifies this button.
            var openFileLocationButton = new TaskDialogButton(
                101,
                Properties.Resources.DiagnosticLogFilesOpenFileLocationButtonText);
            td.Buttons = new[] { openFileLocationButton };

            var clickedButtonId = td.Show();
            if (clickedButtonId == openFileLocationButton.ButtonId)
                DiagnosticLogsTaskDialog_OnOpenFileLocation(logDestDir);
        }

        private static void DiagnosticLogsTaskDialog_OnOpenFileLocation(string logDestDir)
        {
            try
            {
                // The directory path is handed to Process.Start to open it. Win32Exception,
                // ObjectDisposedException and FileNotFoundException show a message box instead;
                // other exception types propagate out of Execute.
                Process.Start(logDestDir);
            }
            catch (Exception ex)
            {
                // Open failure
                if (ex is Win32Exception ||
                    ex is ObjectDisposedException ||
                    ex is FileNotFoundException)
                {
                    System.Windows.MessageBox.Show(
                        Properties.Resources.DiagnosticLogFilesOpenFileLocationError,
                        Properties.Resources.DiagnosticLogFilesDialogTitle);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// These match the Windows dialog result IDs IDOK and IDCANCEL that Show returns and
        /// ClickButton accepts.
        /// </summary>
        private const int ID_OK = 1;
        private const int ID_CANCEL = 2;
        private const int _dialogWidth = 275;
        /// <summary>
        /// Static, so every instance shares it. It is set on DialogConstructed and cleared on
        /// Destroyed and at the end of Execute.
        /// </summary>
        private static ActiveTaskDialog _activeTaskDialog;

        private const string _diagnosticLogsZipFilenameFormat = "AutodeskDesktopConnectorDiagnostics {0}.zip";
        private readonly IDiagnosticLogsCreator _diagnosticLogsCreator;
        private readonly string _diagnosticLogsDir;
        private readonly Icon _icon;
        private readonly string _productName;
        /// <summary>
        /// Ensures only one instance of the diagnostic logs UI can be active
        /// Needed because progress dialog is non-modal and there is no way to check if Dialog is
        /// active, since this code runs in embedded connector scenarios where the parent handle will not
        /// be available
        /// </summary>
        private static bool _commandIsActive = false;
    }
}
