using System;
using System.Diagnostics.CodeAnalysis;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// The event arguments for <see cref="DataUploadWizardView.UploadCompleted"/>
    /// </summary>
    internal sealed class UploadCompletedEventArgs
    {
        public UploadCompletedEventArgs(AddToDriveResults? addToDriveResults, IUploadDataModel uploadDataModel)
        {
            // Success is derived only from whether results were given; a null result means the
            // wizard was cancelled.
            Success = addToDriveResults is not null;
            AddToDriveResults = addToDriveResults;
            UploadDataModel = uploadDataModel ?? throw new ArgumentNullException(nameof(uploadDataModel));
        }

        /// <summary>
        /// Gets a flag to indicate if the upload successfully completed or was cancelled after user selection.
        /// </summary>
        [MemberNotNullWhen(true, nameof(AddToDriveResults))]
        public bool Success { get; }

        /// <summary>
        /// Gets the results of the upload if the <see cref="Success"/> is true; otherwise, null.
        /// </summary>
        public AddToDriveResults? AddToDriveResults { get; }

        /// <summary>
        /// Gets a reference to the <see cref="IUploadDataModel"/> for this wizard. This is returned to the client
        /// in case they want to perform custom upload without actually uploading via the uploader.
        /// </summary>
        public IUploadDataModel UploadDataModel { get; }
    }
}
