/*
 * Shows modal storage-failure dialogs on the UI thread and starts application exit at most once.
 * The locked and access-denied paths share one helper that offers Try again or Shutdown and
 * returns true only for Try again. The unrecoverable path offers only Shutdown and raises the
 * exiting event after its dialog closes. All three paths share the _exitInitiated flag, moved from
 * 0 to 1 by compare-exchange, so whichever path first decides to exit raises the event, and every
 * later call returns without showing a dialog.
 */
using System;
using System.Globalization;
using System.Threading;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Implementations;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Branding.Properties;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities;

namespace Melvitia.Applications.Tray.Presenters
{
    internal sealed class StorageFailurePresenter : IStorageFailurePresenter
    {
        private readonly IUserInterfaceContext uiContext;
        private readonly IMessageBoxBuilderFactory messageBoxBuilderFactory;
        private readonly IApplicationEventsInvoker applicationEventsInvoker;
        /// <summary>
        /// Stays 0 until exit is claimed, then 1 for the life of the object. It is written only
        /// through Interlocked, so concurrent callers on different threads agree on a single
        /// winner.
        /// </summary>
        private int _exitInitiated = 0;

        public StorageFailurePresenter(
            IUserInterfaceContext uiContext,
            IMessageBoxBuilderFactory messageBoxBuilderFactory,
            IApplicationEventsInvoker applicationEventsInvoker)
        {
            this.uiContext = uiContext;
            this.messageBoxBuilderFactory = messageBoxBuilderFactory;
            this.applicationEventsInvoker = applicationEventsInvoker;
        }

        public bool ShowDatabaseLockedDialog(StorageException exception)
        {
            return ShowRetryableExitDialog(
                title: Properties.Resources.StorageLockedTitle,
                textFormat: Properties.Resources.StorageLockedText,
                exception: exception,
                exitReason: "Storage database locked");
        }

        public bool ShowDatabaseAccessDeniedDialog(StorageException exception)
        {
            return ShowRetryableExitDialog(
                title: Properties.Resources.StorageAccessDeniedTitle,
                textFormat: Properties.Resources.StorageAccessDeniedText,
                exception: exception,
                exitReason: "Storage database access denied");
        }

        private bool ShowRetryableExitDialog(
            string title,
            string textFormat,
            StorageException exception,
            string exitReason)
        {
            // If we've already started the exit sequence, don't re-show dialogs
            // or retry the connection.
            if (Volatile.Read(ref _exitInitiated) == 1)
            {
                // Returning false tells the caller not to retry, which matches the exit that has
                // already begun.
                return false;
            }

            // The resource text receives the short product name as its {0} argument.
            string text = string.Format(CultureInfo.CurrentUICulture, textFormat, Resources.ProductNameShort);
            string technicalDetails = FormatTechnicalDetails(exception);
            bool retry = false;
            // retry is read right after this call, so it holds the user's choice only once the
            // delegate has run on the UI thread.
            uiContext.ExecuteOnUIThread(() =>
            {
                IWindow msgbox = messageBoxBuilderFactory.Create()
                    .AddTitle(title)
                    .AddText(text)
                    .AddText(technicalDetails)
                    .BringToFrontOnShow()
                    .AddOkButton(o => o.SetText(Properties.Resources.CommonButtonText_TryAgain))
                    .AddButton(o => o.SetText(Properties.Resources.Shutdown).SetButtonType(MessageBoxBuilder.ButtonType.Cancel))
                    .Build();

                // ShowDialog returns bool?. Only true, from Try again, counts as a retry; false or
                // null, as from Shutdown or closing the window, leads to exit.
                retry = msgbox.ShowDialog() == true;
            });

            // If two callers both decline, only the one whose compare-exchange sees 0 raises the
            // exiting event; the other still returns false.
            if (!retry && Interlocked.CompareExchange(ref _exitInitiated, 1, 0) == 0)
            {
                ApplicationEventsUtils.InvokeExiting(applicationEventsInvoker, null, exitReason, false);
            }

            return retry;
        }

        public void ShowDatabaseUnrecoverableDialog(StorageException exception)
        {
            // The flag is claimed before the dialog is shown, so once any path has started exit
            // this dialog is skipped and the event is not raised a second time.
            if (Interlocked.CompareExchange(ref _exitInitiated, 1, 0) != 0)
            {
                // Retryable dialog already asked to exit.
                return;
            }

            uiContext.ExecuteOnUIThread(() =>
            {
                string title = Properties.Resources.StorageUnrecoverableTitle;
                string text = string.Format(CultureInfo.CurrentUICulture, Properties.Resources.StorageUnrecoverableText, Resources.ProductNameShort);
                string technicalDetails = FormatTechnicalDetails(exception);

                IWindow msgbox = messageBoxBuilderFactory.Create()
                    .AddTitle(title)
                    .AddText(text)
                    .AddText(technicalDetails)
                    .BringToFrontOnShow()
                    .AddOkButton(o => o.SetText(Properties.Resources.Shutdown))
                    .Build();

                msgbox.ShowDialog();
            });

            // Raised after the modal dialog, whose only button is Shutdown, has been dismissed.
            ApplicationEventsUtils.InvokeExiting(applicationEventsInvoker, null, "Storage database unrecoverable", false);
        }

        private static string FormatTechnicalDetails(StorageException exception)
        {
            return string.Format(
                CultureInfo.CurrentUICulture,
                Properties.Resources.StorageTechnicalDetailsFormat,
                GetTechnicalDetail(exception));
        }

        /// <summary>
        /// For example, message "Locked" with an inner message "Sharing violation" gives "Locked:
        /// Sharing violation"; with no inner exception only "Locked" is used.
        /// </summary>
        private static string GetTechnicalDetail(StorageException exception)
        {
            Exception? innerException = exception.InnerException;
            if (innerException is null)
            {
                return exception.Message;
            }

            return $"{exception.Message}: {innerException.Message}";
        }
    }
}
