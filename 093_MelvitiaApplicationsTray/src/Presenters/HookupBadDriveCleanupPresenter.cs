/*
 * Routes drive mount and unmount failures from the drive mounter to the cleanup presenter and
 * picks the message by the failure's concrete type. The constructor subscribes to both events and
 * Dispose unsubscribes from them.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using System;

namespace Melvitia.Applications.Tray.Presenters
{
    internal sealed class HookupBadDriveCleanupPresenter : IDisposable
    {
        private readonly IDriveMounter _driveMounter;
        private readonly IBadDriveCleanupPresenter _presenter;

        public HookupBadDriveCleanupPresenter(IDriveMounter driveMounter, IBadDriveCleanupPresenter presenter)
        {
            Check.IsNotNull(driveMounter, nameof(driveMounter));
            Check.IsNotNull(presenter, nameof(presenter));

            _driveMounter = driveMounter;
            _presenter = presenter;

            SubscribeEvents();
        }

        public void Dispose()
        {
            UnsubscribeEvents();
        }

        private void SubscribeEvents()
        {
            _driveMounter.DriveMountFailed += OnDriveMountFailed;
            _driveMounter.DriveUnmountFailed += OnDriveUnmountFailed;
        }

        private void UnsubscribeEvents()
        {
            _driveMounter.DriveMountFailed -= OnDriveMountFailed;
            _driveMounter.DriveUnmountFailed -= OnDriveUnmountFailed;
        }

        private void OnDriveMountFailed(IDriveMountFailedEventArgs eventArgs)
        {
            // The cases are tested in order, so an argument that implements several of these
            // interfaces gets the first matching message; any other argument falls through to the
            // generic mount-failure message.
            switch (eventArgs)
            {
                case IDriveMountFailedDueToUnexpectedItemsArgs unexpArgs:
                    _presenter.ShowUnableToRegisterDriveUnexpectedItems(unexpArgs.UnexpectedPaths);
                    break;
                case IDriveMountFailedDueToFolderNotEmptyArgs folderNotEmptyArgs:
                    _presenter.ShowUnableToRegisterDriveNotEmpty(folderNotEmptyArgs.FolderPath);
                    break;
                case IDriveMountFailedUnableToRegisterDriveArgs:
                    _presenter.ShowUnableToRegisterDrive();
                    break;
                default:
                    _presenter.ShowDriveMountFailed();
                    break;
            }
        }

        /// <summary>
        /// The exception is handed to the presenter unchanged so that it can report it.
        /// </summary>
        private void OnDriveUnmountFailed(Exception ex)
        {
            _presenter.ShowUnableToUnmountDrive(ex);
        }
    }
}
