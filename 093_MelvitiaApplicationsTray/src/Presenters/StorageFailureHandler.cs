/*
 * Routes storage exceptions from two event sources, the home screen drive display and the sync
 * manager events, through one handler that picks one of three dialogs. For access-denied and
 * retryable exceptions, a true result from the dialog marks the event args as allowing a retry.
 * Unrecoverable exceptions never allow a retry.
 */
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs.HomeScreen;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Core;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Melvitia.Applications.Tray.Presenters;

/// <summary>
/// Presenter that handles storage failure events.
/// </summary>
[SuppressMessage("Style", "IDE0290:Use primary constructor")]
[SuppressMessage("Style", "IDE0072:Add missing cases")]
internal sealed class StorageFailureHandler
{
    private readonly IStorageFailurePresenter _storageFailurePresenter;

    /// <summary>
    /// Both events are wired to the same handler, so failures from either source are handled
    /// identically.
    /// </summary>
    public StorageFailureHandler(IHomeScreenDriveDisplayProvider homeScreenDriveDisplayProvider, 
        IAllSyncManagerEvents allSyncManagerEvents, 
        IStorageFailurePresenter storageFailurePresenter)
    {
        Check.IsNotNull(homeScreenDriveDisplayProvider, nameof(homeScreenDriveDisplayProvider));
        Check.IsNotNull(storageFailurePresenter, nameof(storageFailurePresenter));

        _storageFailurePresenter = storageFailurePresenter;

        homeScreenDriveDisplayProvider.HomeScreenStorageExceptionOccurred += OnStorageExceptionOccurred;
        allSyncManagerEvents.StorageFailureOccurred += OnStorageExceptionOccurred;
    }

    /// <summary>
    /// The checks run in a fixed order. An access-denied exception that is also retryable gets the
    /// access-denied dialog, not the locked dialog.
    /// </summary>
    private void OnStorageExceptionOccurred(StorageExceptionEventArgs args)
    {
        var storageException = args.Exception;

        if (storageException is StorageAccessDeniedException)
        {
            if (_storageFailurePresenter.ShowDatabaseAccessDeniedDialog(storageException))
            {
                args.SetAllowRetry();
            }
            return;
        }

        if (storageException.IsRetryable)
        {
            if (_storageFailurePresenter.ShowDatabaseLockedDialog(storageException))
            {
                args.SetAllowRetry();
            }
            return;
        }

        // Here the args are left unchanged, so no retry is allowed.
        _storageFailurePresenter.ShowDatabaseUnrecoverableDialog(storageException);
    }
}
