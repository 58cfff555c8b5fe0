/*
 * Declares the analytics calls the upload wizard reports through: add-to-drive results and
 * success, how the wizard was launched, and the selected upload data.
 */
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Applications.Tray.Presenters;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.Analytics
{
    internal interface IUploadWithReferencesAnalytics
    {
        void TrackAddToDriveResults(AddToDriveResults addToDriveResults, bool hasRelatedData);
        void TrackAddToDriveSucceed(bool isUploadSucceed);
        void TrackUploadWithReferenceCommand(InvokeWizardDialogSource source);
        void TrackSelectUploadData(IUploadDataModel uploadDataModel, bool isUnsupportedFileIncluded);
    }
}
