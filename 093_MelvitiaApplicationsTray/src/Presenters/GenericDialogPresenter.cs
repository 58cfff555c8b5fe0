/*
 * Builds message boxes from an optional title, subtitle, body and help link and shows them on the
 * UI thread. ShowMessage shows a non-modal box that has only an OK button. ShowOkCancelDialog
 * shows a modal box and reports whether the user accepted it. Both build their common parts
 * through CreateMessageBox.
 */
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Presenters
{
    internal sealed class GenericDialogPresenter : IGenericDialogPresenter
    {
        private readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;
        private readonly IShowUrlCommandFactory _showUrlCommandFactory;
        private readonly IUserInterfaceContext _uiContext;

        public GenericDialogPresenter(IMessageBoxBuilderFactory messageBoxBuilderFactory,
                                      IShowUrlCommandFactory showUrlCommandFactory,
                                      IUserInterfaceContext uiContext)
        {
            Check.IsNotNull(messageBoxBuilderFactory, nameof(messageBoxBuilderFactory));
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));
            Check.IsNotNull(uiContext, nameof(uiContext));

            _messageBoxBuilderFactory = messageBoxBuilderFactory;
            _showUrlCommandFactory = showUrlCommandFactory;
            _uiContext = uiContext;
        }

        public void ShowMessage(string? title, string? subtitle, string? messageText, string? helpLink)
        {
            // The box is shown with Show rather than ShowDialog, so the user's answer is never
            // reported back to the caller.
            _uiContext.ExecuteOnUIThread(() => ShowMessage_Internal(title, subtitle, messageText, helpLink));
        }

        private void ShowMessage_Internal(string? title, string? subtitle, string? messageText, string? helpLink)
        {
            IMessageBoxBuilder builder = CreateMessageBox(title, subtitle, messageText, helpLink);
            builder = builder.AddOkButton();
            IWindow messageBox = builder.Build();
            messageBox.Show();
        }

        public bool ShowOkCancelDialog(string? title, string? subtitle, string? messageText, string? helpLink, string? okButtonText = null)
        {
            // returnValue is read after ExecuteOnUIThread returns, so it holds the user's answer
            // only if the delegate has already run; otherwise the initial false is returned.
            bool returnValue = false;
            _uiContext.ExecuteOnUIThread(() => returnValue = ShowOkCancelDialog_Internal(title, subtitle, messageText, helpLink, okButtonText));
            return returnValue;
        }

        private bool ShowOkCancelDialog_Internal(string? title, string? subtitle, string? messageText, string? helpLink, string? okButtonText)
        {
            IMessageBoxBuilder builder = CreateMessageBox(title, subtitle, messageText, helpLink);
            // A null okButtonText keeps the builder's default OK label; any other string, even an
            // empty one, replaces it.
            builder = okButtonText == null
                ? builder.AddOkButton()
                : builder.AddOkButton((MessageBoxBuilder.IOkButtonOptions okOptions) => okOptions.SetText(okButtonText));
            builder = builder.AddCancelButton();
            IWindow messageBox = builder.Build();
            // GetValueOrDefault turns a null dialog result into false, so only an explicit true
            // counts as OK.
            return messageBox.ShowDialog().GetValueOrDefault();
        }

        private IMessageBoxBuilder CreateMessageBox(string? title, string? subtitle, string? messageText, string? helpLink)
        {
            // Title and subtitle are added even when they are null; body text and help are added
            // only when they are non-null.
            IMessageBoxBuilder builder = _messageBoxBuilderFactory.Create()
                .AddTitle(title)
                .AddSubTitle(subtitle);
            if (messageText != null)
            {
                builder.AddText(messageText);
            }
            if (helpLink != null)
            {
                // The help link string becomes a link plus a matching command that the help
                // element uses.
                Help.CreateShowUrlLinkAndCommand(_showUrlCommandFactory, helpLink, out var link, out var command);
                builder.AddHelp(link, command);
            }
            return builder;
        }
    }
}
