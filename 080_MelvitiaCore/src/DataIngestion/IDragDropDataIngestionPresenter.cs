using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Core.DataIngestion
{
    /// <summary>
    /// Interface to present the drag drop data ingestion message.
    /// </summary>
    public interface IDragDropDataIngestionPresenter
    {
        /// <summary>
        /// Displays the upload prompt for user to choose between with or without references
        /// </summary>
        /// <returns></returns>
        UploadOperationChoice ShowUploadWizardPrompt();

        /// <summary>
        /// Shows the notification for when the always upload with references preference is active.
        /// </summary>
        /// <returns></returns>
        void ShowAlwaysUploadWithReferencesNotification();
    }
}
