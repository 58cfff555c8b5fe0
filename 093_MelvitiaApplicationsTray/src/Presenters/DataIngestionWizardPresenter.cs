/*
 * Opens the upload wizard as a modal window and keeps at most one instance. Every Show overload
 * ends in ShowWizardDialog, which on the UI thread either activates the existing window or builds
 * a new one through the factory. The _dialog field is the shared state: CreateWizardDialog sets
 * it, and it is cleared by a self-removing Closed handler or by the application-exit handler,
 * which also closes a wizard that is still open.
 */
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Dialogs.UploadWizard;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Core.DataIngestion;
using Melvitia.Wpf.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using Window = System.Windows.Window;

namespace Melvitia.Applications.Tray.Presenters
{
    internal sealed class DataIngestionWizardPresenter : IDataIngestionPresenter
    {
        private readonly IUploadWizardFactory _uploadWizardFactory;
        private readonly IUserInterfaceContext _userInterfaceContext;
        private readonly IApplicationEvents _applicationEvents;
        private Window? _dialog;

        public DataIngestionWizardPresenter(IUploadWizardFactory uploadWizardFactory, IUserInterfaceContext userInterfaceContext, IApplicationEvents applicationEvents)
        {
            _uploadWizardFactory = uploadWizardFactory;
            _userInterfaceContext = userInterfaceContext;
            _applicationEvents = applicationEvents;
        }

        /// <summary>
        /// Each read of this property yields a new delegate; calling it hooks application exit and
        /// stores the window in _dialog before returning it, so a later Show finds it and activates
        /// it instead.
        /// </summary>
        internal Func<FolderPath, IEnumerable<IFileSystemPath>, Window> CreateWizardDialog => (FolderPath folderPath, IEnumerable<IFileSystemPath> sourcePaths) =>
        {
            _applicationEvents.Exiting += OnApplicationExit;
            _dialog = CreateUploadWizardDialog(folderPath, sourcePaths);
            return _dialog;
        };

        private Window CreateUploadWizardDialog(FolderPath? destinationPath, IEnumerable<IFileSystemPath> sourcePaths)
        {
            UploadWizard dialog = _uploadWizardFactory.CreateUploadWizard(destinationPath, sourcePaths);
            return SetupDialog(dialog);
        }

        private Window SetupDialog(Window dialog)
        {
            EventHandler? onClosed = null;
            // The handler detaches itself so the closed window no longer points back at this
            // presenter, and it clears _dialog so the next Show creates a fresh wizard.
            onClosed = (sender, e) =>
            {
                dialog.Closed -= onClosed;
                _dialog = null;
            };
            dialog.Closed += onClosed;
            return WpfWinformsInterop.SetupWpfWindowToHostInWinforms(dialog);
        }

        public void Show(FolderPath? destinationPath)
        {
            // An empty array stands in for no source paths, so the factory gets an empty sequence
            // rather than null.
            ShowWizardDialog(destinationPath, Array.Empty<IFileSystemPath>());
        }

        public void Show(FolderPath? destinationPath, IEnumerable<IFileSystemPath> sourcePaths)
        {
            ShowWizardDialog(destinationPath, sourcePaths);
        }

        public void Show()
        {
            // With neither argument, the factory receives a null destination and an empty array of
            // sources.
            ShowWizardDialog(null, Array.Empty<IFileSystemPath>());
        }

        private void ShowWizardDialog(FolderPath? destinationPath, IEnumerable<IFileSystemPath> sourcePaths)
        {
            _userInterfaceContext.ExecuteOnUIThread(() =>
            {
                if (_dialog is object)
                {
                    _dialog.Activate();
                    return;
                }
                Window dialog = CreateWizardDialog(destinationPath, sourcePaths);
                dialog.UseTopMostWorkaroundToEnsureWindowBroughtToFrontWhenShown();
                // ShowDialog is modal and returns only after the window closes, by which time the
                // Closed handler has already reset _dialog.
                dialog.ShowDialog();
            });
        }

        private void OnApplicationExit(ExitingEventArgs e)
        {
            _userInterfaceContext.ExecuteOnUIThread(() =>
            {
                // The close runs on the UI thread because a WPF window can only be closed from the
                // thread that owns it; _dialog is cleared here as well as in the Closed handler.
                if (_dialog is object)
                {
                    _dialog.Close();
                    _dialog = null;
                }
            });
        }

    }
}
