/*
 * Turns the copy service's events into user-facing dialogs. It subscribes on construction and
 * unsubscribes on Dispose, so the service stops calling into this object only after disposal.
 * Every dialog is marshalled onto the UI thread, because the events may be raised from whichever
 * thread runs the copy. Copy exceptions are mapped to a title and message by type, except
 * reference-gathering failures, which open a missing-components dialog offering a help link.
 * Location and same-parent failures show fixed or validator-supplied texts, and unsupported files
 * show a warning with a help link.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Input;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Dialogs.MissingComponents;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Implementations
{
    internal sealed class CopyServiceUserInterface : IDisposable
    {
        private readonly ICopyService _copyService;
        private readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;
        private readonly IMissingComponentsDialogFactory _missingComponentsDialogFactory;
        private readonly IShowUrlCommandFactory _showUrlCommandFactory;
        private readonly IUserInterfaceContext _userInterfaceContext;
        private readonly ILogger _logger;

        public CopyServiceUserInterface(
            ICopyService copyService,
            IMessageBoxBuilderFactory messageBoxBuilderFactory,
            IMissingComponentsDialogFactory missingComponentsDialogFactory,
            IShowUrlCommandFactory showUrlCommandFactory,
            IUserInterfaceContext userInterfaceContext,
            ILogger logger)
        {
            _copyService = copyService ?? throw new ArgumentNullException(nameof(copyService));
            _messageBoxBuilderFactory = messageBoxBuilderFactory ?? throw new ArgumentNullException(nameof(messageBoxBuilderFactory));
            _missingComponentsDialogFactory = missingComponentsDialogFactory;
            _showUrlCommandFactory = showUrlCommandFactory ?? throw new ArgumentNullException(nameof(showUrlCommandFactory));
            _userInterfaceContext = userInterfaceContext ?? throw new ArgumentNullException(nameof(userInterfaceContext));
            _logger = logger;
            SubscribeEvents();
        }

        /// <summary>
        /// Each handler here must match one removed in UnsubscribeEvents; a handler added without
        /// its counterpart stays attached after Dispose.
        /// </summary>
        private void SubscribeEvents()
        {
            _copyService.CopyErrorOccurred += OnCopyErrorOccurred;
            _copyService.UnsupportedFileTypeEncountered += ShowUnsupportedErrorMessage;
            _copyService.LocationErrorEncountered += OnLocationErrorOccurred;
            _copyService.DifferentParentFolderEncountered += ShowNoSameParentFolderErrorMessage;
        }

        private void UnsubscribeEvents()
        {
            _copyService.CopyErrorOccurred -= OnCopyErrorOccurred;
            _copyService.UnsupportedFileTypeEncountered -= ShowUnsupportedErrorMessage;
            _copyService.LocationErrorEncountered -= OnLocationErrorOccurred;
            _copyService.DifferentParentFolderEncountered -= ShowNoSameParentFolderErrorMessage;
        }

        private void OnCopyErrorOccurred(Exception exception)
        {
            // Returns early, so this exception type is logged and shown as the missing-components
            // dialog rather than a generic error box.
            if (exception is LocalReferenceGatheringException)
            {
                _logger.Log(Autodesk.Common.Logging.LogType.Error, null, null, exception, "FOP startup failure prevented reference detection during copy operation");
                // The link output is discarded. The command runs only if the user triggers the
                // callback from the dialog.
                Help.CreateShowUrlLinkAndCommand(_showUrlCommandFactory, "https://help.product.example/view/CONNECT/{0}/?guid=Missing_Components", out _, out ICommand helpCommand);
                ShowMissingComponentsDialog(() => ExecuteHelpCommand(helpCommand));
                return;
            }

            (string title, string message) = exception switch
            {
                FileNotFoundException fileNotFoundException => (Resources.UploadErrorTitleOfFileNotFoundException,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.UploadErrorMessageOfFileNotFoundException,
                        fileNotFoundException.FileName)),
                PathTooLongException => (Resources.UploadErrorTitleOfPathTooLongException, exception.Message),
                UnauthorizedAccessException => (Resources.UploadErrorTitleOfUnauthorizedAccessException, Resources.UploadErrorMessageOfUnauthorizedAccessException),
                _ => (Resources.UploadErrorTitleOfGenericException, Resources.UploadErrorMessageOfGenericException),
            };
            ShowErrorMessage(title, message);
        }

        private void OnLocationErrorOccurred(ILocationValidationResult locationValidationResult)
        {
            ShowErrorMessage(locationValidationResult.ErrorTitle, locationValidationResult.ErrorContent);
        }

        public void Dispose()
        {
            UnsubscribeEvents();
        }

        /// <summary>
        /// Failures to launch the help site are logged instead of propagating out of the dialog's
        /// callback; other exception types still propagate.
        /// </summary>
        private void ExecuteHelpCommand(ICommand helpCommand)
        {
            try
            {
                helpCommand.Execute(null);
            }
            catch (Exception ex) when (
                ex is Win32Exception or FileNotFoundException or ObjectDisposedException)
            {
                _logger.Log(Autodesk.Common.Logging.LogType.Error, null, null, ex, "Failed to open help site for missing components");
            }
        }

        private void ShowMissingComponentsDialog(Action goToHelpSite)
        {
            _userInterfaceContext.ExecuteOnUIThread(() =>
            {
                // ShowDialog is modal, so this UI-thread callback returns only after the user
                // closes the dialog.
                IWindow dialog = _missingComponentsDialogFactory.Create(goToHelpSite);
                dialog.ShowDialog();
            });
        }

        /// <summary>
        /// Shared by copy and location errors: an error icon, the given text and a single close
        /// button, brought to the front because the request may originate in the background.
        /// </summary>
        private void ShowErrorMessage(string title, string message)
        {
            _userInterfaceContext.ExecuteOnUIThread(() =>
            {
                _ = _messageBoxBuilderFactory.Create()
                    .AddTitle(title, options =>
                    {
                        options.SetIcon(Resources.Status___Error);
                    })
                    .AddText(message)
                    .AddOkButton(options =>
                    {
                        options.SetText(Resources.CommonButtonText_Close);
                    })
                    .BringToFrontOnShow()
                    .Build()
                    .ShowDialog();
            });
        }

        private void ShowUnsupportedErrorMessage()
        {
            _userInterfaceContext.ExecuteOnUIThread(() =>
            {
                // The help link is built inside the UI-thread callback, so a new command is
                // created each time the warning is shown.
                Help.CreateShowUrlLinkAndCommand(
                    _showUrlCommandFactory,
                    "https://help.product.example/view/CONNECT/{0}/?guid=Supported_Files_Desktop_Connector",
                    out Uri helpLink,
                    out ICommand helpCommand);

                _ = _messageBoxBuilderFactory.Create()
                .AddTitle(Resources.UnsupportedFileWarningTitle, options =>
                {
                    options.SetIcon(Resources.Status___Warning);
                })
                .AddText(Resources.UnsupportedFileWarningMessage)
                .AddHelp(helpLink, helpCommand)
                .AddOkButton()
                .BringToFrontOnShow()
                .Build()
                .ShowDialog();
            });
        }

        /// <summary>
        /// Shows a fixed error text when the selected sources do not share one parent folder; the
        /// dialog's result is ignored.
        /// </summary>
        private void ShowNoSameParentFolderErrorMessage()
        {
            _userInterfaceContext.ExecuteOnUIThread(() =>
            {
                _ = _messageBoxBuilderFactory.Create()
                .AddTitle(Resources.UploadErrorTitleOfInvalidSource, options =>
                {
                    options.SetIcon(Resources.Status___Error);
                })
                .AddText(Resources.DataIngestionValidationSameParent)
                .AddOkButton()
                .BringToFrontOnShow()
                .Build()
                .ShowDialog();
            });
        }
    }
}
