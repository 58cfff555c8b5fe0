/*
 * Describes one wizard page by Type and Name and creates its view model from the initial data,
 * upload model and cancellation token. ViewModelCreated announces each view model it creates.
 */
using System;
using System.Threading;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IPageDescriptor
    {
        event Action<IPageViewModel> ViewModelCreated;
        Type Type { get; }
        string Name { get; }
        IPageViewModel CreateViewModel(IInitialData initialData, IUploadDataModel uploadDataModel,
            CancellationToken ct);
    }
}
