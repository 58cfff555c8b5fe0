/*
 * Shows a topmost confirmation about a change of user context, with a help link, Continue and
 * Cancel, and returns the dialog's result. The dialog is created and shown on the UI thread. The
 * presenter keeps a reference to it so that Close, called from elsewhere, can dismiss it on the
 * same thread.
 */
using System;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;

namespace Melvitia.Applications.Tray.Presenters
{
    /// <summary>
    /// Concrete implementation of IUserContextSwitchPresenter.
    /// </summary>
    internal sealed class UserContextSwitchPresenter : IUserContextSwitchPresenter
    {
        private readonly IShowUrlCommandFactory _showUrlCommandFactory;
        private readonly IUserInterfaceContext _uiContext;
        private readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;
        /// <summary>
        /// Shared by Show and Close, and read or written only inside UI-thread delegates.
        /// </summary>
        private IWindow? messageBox;

        public UserContextSwitchPresenter(
            IShowUrlCommandFactory showUrlCommandFactory,
            IUserInterfaceContext uiContext,
            IMessageBoxBuilderFactory messageBoxBuilderFactory)
        {
            // Only this dependency is checked; the other two are stored as given.
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));
            _showUrlCommandFactory = showUrlCommandFactory;
            _uiContext = uiContext;
            _messageBoxBuilderFactory = messageBoxBuilderFactory;
        }

        /// <inheritdoc />
        public bool? Show()
        {
            // The dialog result travels back through the return value of ExecuteOnUIThread: true
            // when Continue is chosen, false or null otherwise.
            return _uiContext.ExecuteOnUIThread(() =>
            {
                // The helper produces both the help link and the command that opens it, and both
                // are passed to AddHelp.
                Help.CreateShowUrlLinkAndCommand(_showUrlCommandFactory,
                    "https://help.example/view/CONNECT/{0}/?guid=Sign_In",
                    out Uri? helpUrl,
                    out System.Windows.Input.ICommand? command);

                messageBox = _messageBoxBuilderFactory.Create()
                    .AddTitle(Resources.UserContextChangeDialogTitle)
                    .AddSubTitle(Resources.UserContextChangeDialogSummary)
                    .AddText(Resources.UserContextChangeDialogDetails)
                    .AddHelp(helpUrl, command)
                    .AddOkButton(okOptions => okOptions.SetText(Resources.ContinueButtonText))
                    .AddCancelButton()
                    .SetTopmost(true)
                    .Build();

                // The reference is kept after the modal call returns, until Close clears it.
                return messageBox.ShowDialog();
            });
        }

        /// <inheritdoc />
        public void Close()
        {
            _uiContext.ExecuteOnUIThread(() =>
            {
                // The null-conditional call makes Close harmless when no box was shown or when
                // Close has already run.
                messageBox?.Close();
                messageBox = null;
            });
        }
    }
}
