/*
 * Dialogs for database storage failures; the locked and access-denied dialogs return a bool
 * choice, while the unrecoverable one returns nothing.
 */
using Melvitia.Common.Contracts.Storage;

namespace Melvitia.Applications.Tray.Presenters
{
    internal interface IStorageFailurePresenter
    {
        bool ShowDatabaseLockedDialog(StorageException exception);
        bool ShowDatabaseAccessDeniedDialog(StorageException exception);
        void ShowDatabaseUnrecoverableDialog(StorageException exception);
    }
}
