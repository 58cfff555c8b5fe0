/*
 * Shows the dialogs around copying an item's web link: an error that offers a retry, a final
 * error, and a confirmation that links to the copied address. Each box is built and shown on the
 * UI thread through the injected context. The two error boxes are modal, while the confirmation
 * returns at once.
 */
using System;
using System.Windows.Input;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using static Melvitia.Applications.Tray.Dialogs.MessageBox.MessageBoxBuilder;
using Melvitia.Core.Drive.Menus;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Jalvirex;

namespace Melvitia.Applications.Tray.Presenters
{
    /// <summary>
    ///   Encapsulates presenting Copy Web Link Operation related information to the user
    /// </summary>
    sealed class CopyWebLinkPresenter : ICopyWebLinkPresenter
    {
        readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;
        readonly IShowUrlCommandFactory _showUrlCommandFactory;
        readonly IUserInterfaceContext _uiContext;

        public CopyWebLinkPresenter(
            IMessageBoxBuilderFactory messageBoxBuilderFactory,
            IShowUrlCommandFactory showUrlCommandFactory,
            IUserInterfaceContext uiContext)
        {
            // A null dependency makes construction throw, so a missing service surfaces here
            // rather than at the first dialog.
            _messageBoxBuilderFactory = messageBoxBuilderFactory ?? throw new ArgumentNullException(nameof(messageBoxBuilderFactory));
            _showUrlCommandFactory = showUrlCommandFactory ?? throw new ArgumentNullException(nameof(showUrlCommandFactory));
            _uiContext = uiContext ?? throw new ArgumentNullException(nameof(uiContext));
        }

        /// <summary>
        ///   Shows a copy move error dialog, returning true if they want to retry
        /// </summary>
        /// <returns>True if the user wants to retry, false if they want to stop the operation</returns>
        public bool ShowCopyError()
        {
            // ShowDialog returns a nullable result and GetValueOrDefault turns null into false.
            // Only the OK button, relabeled Try Again, yields true and so asks the caller to
            // retry.
            return _uiContext.ExecuteOnUIThread(() =>
                _messageBoxBuilderFactory.Create()
                    .AddTitle(Properties.Resources.CopyWebLinkError_Title)
                    .AddText(Properties.Resources.CopyWebLinkError_Body)
                    .AddOkButton(options => options.SetText(Properties.Resources.CommonButtonText_TryAgain))
                    .AddCancelButton()
                    .BringToFrontOnShow()
                    .Build()
                    .ShowDialog()
                    .GetValueOrDefault());
        }

        /// <summary>
        /// Uses the same title as the retry prompt but has only an OK button, for failures where no
        /// retry is offered. The dialog result is ignored.
        /// </summary>
        public void ShowPermanentCopyError()
        {
            _uiContext.ExecuteOnUIThread(() =>
                _messageBoxBuilderFactory.Create()
                    .AddTitle(Properties.Resources.CopyWebLinkError_Title)
                    .AddText(Properties.Resources.CopyWebLinkError_PermanentBody)
                    .AddOkButton()
                    .BringToFrontOnShow()
                    .Build()
                    .ShowDialog());
        }

        public void ShowCopyConfirmation(string webUrl)
        {
            // The check runs before marshalling, so an empty or whitespace URL fails on the
            // caller's thread and no box is shown.
            Check.IsNotNullOrWhitespace(webUrl);

            _uiContext.ExecuteOnUIThread(() =>
            {
                // Created for the copied URL, so clicking the link in the body opens that address.
                ICommand openUrlCommand = _showUrlCommandFactory.Create(webUrl);

                // Show rather than ShowDialog keeps the call non-blocking, and the OK button
                // closes the box by itself after seven seconds. The body reads as prefix text,
                // then the clickable link, then suffix text.
                _messageBoxBuilderFactory.Create()
                    .AddTitle(Properties.Resources.CopyWebLinkNotification_Title)
                    .AddRichText(options => options
                        .AddText(Properties.Resources.CopyWebLinkDialog_BodyPrefix)
                        .AddHyperLinkedText(Properties.Resources.CopyWebLinkDialog_BodyLinkText, openUrlCommand)
                        .AddText(Properties.Resources.CopyWebLinkDialog_BodySuffix))
                    .AddOkButton(options => options.SetAutoClose(TimeSpan.FromSeconds(7)))
                    .BringToFrontOnShow()
                    .Build()
                    .Show();
            });
        }
    }
}
