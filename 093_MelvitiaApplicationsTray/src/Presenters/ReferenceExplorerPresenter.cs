/*
 * Opens the reference explorer dialog, built from a local-disk reference model and hosted through
 * the WinForms interop helper, and closes it when the application exits. Show creates a new window
 * on every call and keeps it in _dialog. The exiting handler closes whatever window that field
 * holds and then clears it.
 */
using System.Windows;
using Melvitia.Applications.Tray.Dialogs.DataExplorer;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Controls;
using Melvitia.ReferenceExplorer.Dialogs;

namespace Melvitia.Applications.Tray.Presenters
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Usage",
        "VSTHRD010:Invoke single-threaded types on Main thread",
        Justification = "The WpfWinformsInterop types appears to be only single-threaded from the 'outer' view and not within therein which is too complex for roslyn to figure out.")]
    sealed class ReferenceExplorerPresenter : IReferenceExplorerPresenter
    {
        readonly ILocalDiskReferenceModelFactory _referenceModelFactory;
        readonly IInteractive _interactiveHandler;
        readonly IFileDialogPresenters _fileDialogPresenters;
        readonly IApplicationEvents _applicationEvents;
        /// <summary>
        /// The most recently shown window, or null after the exiting handler has closed it.
        /// </summary>
        Window _dialog;

        public ReferenceExplorerPresenter(
            ILocalDiskReferenceModelFactory referenceModelFactory,
            IInteractive interactiveHandler,
            IFileDialogPresenters fileDialogPresenters,
            IApplicationEvents applicationEvents)
        {
            _referenceModelFactory = referenceModelFactory;
            _interactiveHandler = interactiveHandler;
            _fileDialogPresenters = fileDialogPresenters;
            _applicationEvents = applicationEvents;
        }

        Window CreateDialog()
        {
            var dialog = new ReferenceExplorerDialog(
                _referenceModelFactory.CreateLocalDiskReferenceModel(),
                _interactiveHandler,
                _fileDialogPresenters);

            // Hooked at creation so that an open dialog is closed when the application exits.
            _applicationEvents.Exiting += OnApplicationExiting;

            // Show displays, and the exit handler closes, the window returned by this interop
            // setup.
            return WpfWinformsInterop.SetupWpfWindowToHostInWinforms(dialog);
        }

        public void Show()
        {
            // A new window is created on each call, replacing the reference held in _dialog.
            _dialog = CreateDialog();
            _dialog.Show();
        }

        void OnApplicationExiting(ExitingEventArgs e)
        {
            // The null check covers an exit when no window was shown or one was already closed.
            if (_dialog != null)
            {
                _dialog.Close();
                _dialog = null;
            }
        }
    }
}
