namespace Melvitia.Core.Drive.Menus
{
    /// <summary>
    /// Shows messages when copying a web link on the UI thread.
    /// </summary>
    public interface ICopyWebLinkPresenter
    {
        /// <summary>
        /// Display the copy confirmation with the link.
        /// </summary>
        /// <param name="webUrl">link</param>
        void ShowCopyConfirmation(string webUrl);

        /// <summary>
        /// Display the copy error.
        /// </summary>
        /// <returns>false if hide error is clicked, else true.</returns>
        bool ShowCopyError();

        /// <summary>
        /// Display the permanent copy error.
        /// </summary>
        void ShowPermanentCopyError();
    }
}
