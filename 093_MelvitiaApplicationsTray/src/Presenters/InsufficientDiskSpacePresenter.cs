using System.Globalization;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Implementations;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;

namespace Melvitia.Applications.Tray.Presenters
{
    /// <summary>
    /// Warns that disk space is low and lets the user shut down. Repeated requests while the dialog
    /// is open are dropped, so only one warning shows at a time.
    /// </summary>
    internal sealed class InsufficientDiskSpacePresenter : IInsufficientDiskSpacePresenter
    {
        /// <summary>
        /// Factory that we will use to build the message window.
        /// </summary>
        private IMessageBoxBuilderFactory _messageBoxBuilderFactory;

        /// <summary>
        /// User interface context used to create popup windows.
        /// </summary>
        private IUserInterfaceContext _userInterfaceContext;

        /// <summary>
        /// Invoker for application events.
        /// </summary>
        private IApplicationEventsInvoker _applicationEventsInvoker;

        /// <summary>
        /// Lock object for the 'showing' flag.
        /// </summary>
        private readonly object _lock;

        /// <summary>
        /// Set while the dialog is being shown.
        /// </summary>
        private bool _isShowing;

        /// <summary>
        /// Constructs the presenter instance.
        /// </summary>
        /// <param name="messageBoxBuilderFactory">The message box factory</param>
        /// <param name="userInterfaceContext">The user interface context</param>
        /// <param name="applicationEventsInvoker">The application events invoker</param>
        public InsufficientDiskSpacePresenter(IMessageBoxBuilderFactory messageBoxBuilderFactory,
                                        IUserInterfaceContext userInterfaceContext,
                                        IApplicationEventsInvoker applicationEventsInvoker)
        {
            _messageBoxBuilderFactory = messageBoxBuilderFactory;
            _userInterfaceContext = userInterfaceContext;
            _applicationEventsInvoker = applicationEventsInvoker;
            _lock = new object();
        }

        public void PresentInsufficientDiskSpace()
        {
            // Testing and setting the flag under the lock means that, of several threads calling
            // at once, only one schedules a dialog.
            lock (_lock)
            {
                if (_isShowing)
                    return;
                _isShowing = true;
            }
            // The dialog is queued on the UI thread and this call does not wait for it. The flag
            // stays set until ShowDialog finishes.
            _userInterfaceContext.BeginExecuteOnUIThread(ShowDialog);
        }

        private void ShowDialog()
        {
            try
            {
                var shutDownRequested = false;
                var productNameShort = Resources.ProductNameShort;
                var body = string.Format(CultureInfo.CurrentCulture, Resources.InsufficientDiskSpace_Body, productNameShort);
                var shutDownButtonText = string.Format(CultureInfo.CurrentCulture, Resources.InsufficientDiskSpace_ShutDownButton, productNameShort);
                // Both buttons close the dialog. Only the shut-down button sets the flag, so OK or
                // any other close just dismisses the warning.
                _messageBoxBuilderFactory.Create()
                    .AddTitle(Resources.InsufficientDiskSpace_Title)
                    .AddText(body)
                    .AddButton(o => o
                        .SetText(shutDownButtonText)
                        .SetClickedHandler(() => shutDownRequested = true))
                    .AddOkButton()
                    .BringToFrontOnShow()
                    .Build()
                    .ShowDialog();

                if (shutDownRequested)
                {
                    // The exit request is made only after the modal dialog has closed.
                    _applicationEventsInvoker.InvokeExiting(null, "InsufficientDiskSpace", true);
                }
            }
            finally { lock (_lock) _isShowing = false; }
        }
    }
}
