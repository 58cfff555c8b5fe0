namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// Builds the review page of the upload wizard.
    /// </summary>
    internal interface IReviewPageViewModelFactory : IPageViewModelFactory
    {
    }
}
