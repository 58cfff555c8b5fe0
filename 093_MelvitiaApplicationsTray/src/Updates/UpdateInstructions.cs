/*
 * Carries what the update dialog should display, including the auto-dismiss delay in seconds.
 * UpdateDialogPresenter copies these properties into the dialog and uses the delay to start its
 * timer.
 */
using System;

namespace Melvitia.Applications.Tray.Updates
{
    public class UpdateInstructions : ICloneable
    {
        internal string StatusTitle { get; set; }
        internal string UpdateMessage { get; set; }
        public string AdditionalInformationButtonLabel { get; set; }
        public string AdditionalInformationContent { get; set; }
        internal UpdateCheckResult Result { get; set; }
        public string DownloadButtonlabel { get; set; }
        public string LatestInstallPage { get; set; }
        public int AutoDismissSeconds { get; set; }

        /// <summary>
        /// Copies all eight properties into a new instance, so assigning properties on the copy
        /// leaves the original unchanged.
        /// </summary>
        public object Clone()
        {
            return new UpdateInstructions
            {
                StatusTitle = StatusTitle,
                UpdateMessage = UpdateMessage,
                AdditionalInformationButtonLabel = AdditionalInformationButtonLabel,
                AdditionalInformationContent = AdditionalInformationContent,
                Result = Result,
                DownloadButtonlabel = DownloadButtonlabel,
                LatestInstallPage = LatestInstallPage,
                AutoDismissSeconds = AutoDismissSeconds
            };
        }
    }
}
