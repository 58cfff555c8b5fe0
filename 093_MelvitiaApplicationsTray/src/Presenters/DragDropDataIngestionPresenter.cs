/*
 * Asks the user how to upload dragged files, and shows a tray tip about including references a
 * limited number of times. The prompt runs modally on the UI thread and maps its three buttons to
 * an UploadOperationChoice. The tip counts down a remaining-count stored in the drag-drop
 * settings, so the limit lives in the settings and not in this object.
 */
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using static Melvitia.Applications.Tray.Dialogs.MessageBox.MessageBoxBuilder;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.DataIngestion;
using Melvitia.Server.Core.Messaging;

namespace Melvitia.Applications.Tray.Presenters
{
    ///<summary>
    ///   Presents various information about the drag drop data ingestion process.
    ///</summary>
    sealed class DragDropDataIngestionPresenter : IDragDropDataIngestionPresenter
    {
        readonly IDragDropHandlerSettings _dragDropHandlerSettings;
        readonly IUserInterfaceContext _userInterfaceContext;
        readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;

        ///<summary>
        ///   Constructor
        ///</summary>
        public DragDropDataIngestionPresenter(
            IDragDropHandlerSettings dragDropHandlerSettings,
            IUserInterfaceContext userInterfaceContext,
            IMessageBoxBuilderFactory messageBoxBuilderFactory)
        {
            _dragDropHandlerSettings = dragDropHandlerSettings;
            _userInterfaceContext = userInterfaceContext;
            _messageBoxBuilderFactory = messageBoxBuilderFactory;
        }

        public UploadOperationChoice ShowUploadWizardPrompt()
        {
            return _userInterfaceContext.ExecuteOnUIThread(() =>
            {
                // Set by the extra button's click handler, so the choice is still known after the
                // modal call returns.
                bool uploadSelectionOnlyClicked = false;

                bool? uploadWizardSelected = _messageBoxBuilderFactory.Create()
                    .AddTitle(Properties.Resources.UploadConfirmPromptTitle)
                    .SetWidth(550)
                    .AddText(Properties.Resources.UploadConfirmPromptMessage)
                    .AddText(Properties.Resources.UploadConfirmPromptConfirmMessage)
                    .AddOkButton(b => b.SetText(Properties.Resources.CommonButtonText_YesContinue))
                    .AddButton(b => b
                        .SetText(Properties.Resources.CommonButtonText_UploadSelectionOnly)
                        .SetClickedHandler(() => uploadSelectionOnlyClicked = true))
                    .AddCancelButton()
                    .BringToFrontOnShow()
                    .Build()
                    .ShowDialog();

                // A true result from the OK (Yes, continue) button takes priority. Any other
                // result falls back to the flag, so the extra button yields UploadSelectionOnly
                // and Cancel or closing the box yields Cancel.
                if (uploadWizardSelected is true)
                {
                    return UploadOperationChoice.UploadWizard;
                }

                return uploadSelectionOnlyClicked ? UploadOperationChoice.UploadSelectionOnly : UploadOperationChoice.Cancel;
            });
        }

        public void ShowAlwaysUploadWithReferencesNotification()
        {
            // Zero means the tip has already been shown as many times as allowed, so the method
            // returns without showing it.
            if (_dragDropHandlerSettings.AlwaysAskToIncludeReferencesNotificationCountRemaining == 0)
            {
                return;
            }

            // Posted through the static tray notifier and not through the UI context.
            TrayNotifier.ShowBalloon(
                Properties.Resources.AlwaysAskToIncludeReferencesTrayNotificationMessage,
                TrayNotifier.PostType.Information,
                Properties.Resources.AlwaysAskToIncludeReferencesTrayNotificationTitle);

            // The count is decremented after showing. With a count of 3, the tip appears on three
            // calls, the third call leaves 0, and later calls stop showing it.
            _dragDropHandlerSettings.AlwaysAskToIncludeReferencesNotificationCountRemaining--;
        }
    }
}
