/*
 * Creates a page view model from the wizard's initial data, upload model and cancellation token.
 */
using System.Threading;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IPageViewModelFactory
    {
        IPageViewModel CreateViewModel(IInitialData initialData, IUploadDataModel uploadDataModel
            , CancellationToken ct);
    }
}
