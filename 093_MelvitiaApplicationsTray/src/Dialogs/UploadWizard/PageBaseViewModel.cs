using System;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// Base of the upload wizard's page view models: the page's events and the helpers that raise
    /// them.
    /// </summary>
    internal abstract class PageBaseViewModel : NotifyPropertyChangedBase, IPageViewModel
    {
        public event Action? StatusTextChanged;

        public event Action? IsPageCompletedChanged;

        public event EventHandler<ErrorEncounteredEventArgs>? ErrorEncountered;

        public abstract bool OnPageCompleting();

        public abstract bool IsPageCompleted();

        public abstract string GetStatusText();

        public abstract void OnPageEntered();

        /// <summary>
        /// "1 file or folder selected" or "N files or folders selected".
        /// </summary>
        protected static string GetStatusText(int numOfIncludedFiles) =>
            numOfIncludedFiles == 1
                ? Properties.Resources.SingleFileOrFolderSelectedStatusText
                : string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.MultipleFilesOrFoldersSelectedStatusText, numOfIncludedFiles);

        /// <summary>
        /// The selection text, followed by the number of missing files when there are any.
        /// </summary>
        protected static string GetStatusText(int numOfIncludedFiles, int numOfMissingFiles)
        {
            string text = GetStatusText(numOfIncludedFiles);
            if (numOfMissingFiles == 0)
            {
                return text;
            }

            string issues = numOfMissingFiles == 1
                ? Properties.Resources.SingleIssueIdentifiedStatusText
                : string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.MultipleIssuesIdentifiedStatusText, numOfMissingFiles);
            return text + "  " + issues;
        }

        protected void RaiseStatusTextChangedEvent() => StatusTextChanged?.Invoke();

        protected void RaiseIsPageCompletedChangedEvent() => IsPageCompletedChanged?.Invoke();

        protected void RaiseErrorEncounteredEvent(object sender, ErrorEncounteredEventArgs args) => ErrorEncountered?.Invoke(sender, args);
    }
}
