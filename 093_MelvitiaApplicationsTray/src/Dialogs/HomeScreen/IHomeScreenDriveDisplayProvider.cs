/*
 * Supplies the home screen's drive displays, either always or only when they differ from the
 * drives the caller already knows. In the second form, NotNullWhen guarantees a non-null out value
 * when the method returns true. Storage failures surface through an event.
 */
using Melvitia.Common.Contracts.Storage;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen
{
    internal interface IHomeScreenDriveDisplayProvider
    {
        event Action<StorageExceptionEventArgs> HomeScreenStorageExceptionOccurred;
        IReadOnlyCollection<HomeScreenDriveDisplay> GetDriveDisplays();
        bool GetDriveDisplaysIfChanged(IEnumerable<Guid> knownDrives, [NotNullWhen(true)] out IReadOnlyCollection<HomeScreenDriveDisplay> driveDisplays);
    }
}
