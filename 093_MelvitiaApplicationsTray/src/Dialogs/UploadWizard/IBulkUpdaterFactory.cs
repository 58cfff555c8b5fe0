/*
 * Creates an IBulkUpdater from a DevExpress MVVM IServiceContainer.
 */
using DevExpress.Mvvm;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IBulkUpdaterFactory
    {
        IBulkUpdater Create(IServiceContainer serviceContainer);
    }
}
