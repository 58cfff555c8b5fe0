/*
 * Creates a DevExpress MVVM IServiceContainer for a given owner, which is passed as a plain
 * object.
 */
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Applications.Tray.Dialogs.UploadWizard;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.Analytics;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes;
using Melvitia.Applications.Tray.Presenters;
using Melvitia.Common.Utilities.IO;
using DevExpress.Mvvm;

namespace Melvitia.Applications.Tray
{
    internal interface IServiceContainerFactory
    {
        IServiceContainer Create(object owner);
    }
}
