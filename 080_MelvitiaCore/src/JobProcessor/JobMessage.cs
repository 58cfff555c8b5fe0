/*
 * Holds the content of a message a job can report, such as through GetJobEndedMessages: a title, a
 * summary and details. Every other member is optional and defaults to null, or to zero for the
 * auto-close seconds. All values are fixed at construction.
 */
using System.Drawing;
using Autodesk.Common.IO;

namespace Melvitia.Core.JobProcessor
{
    class JobMessage : IJobMessage
    {
        /// <summary>
        /// Only the first three arguments are required. Callers set any later optional value by
        /// name or by supplying every argument before it.
        /// </summary>
        public JobMessage(string title,
                          string messageSummary,
                          string messageDetails,
                          Bitmap messageSummaryIcon = null,
                          string learnMoreUrl = null,
                          int autoCloseSeconds = 0,
                          string additionalDetailsText = null,
                          FilePath additionalDetailsContent = null)
        {
            Title = title;
            MessageSummary = messageSummary;
            MessageDetails = messageDetails;
            MessageSummaryIcon = messageSummaryIcon;
            LearnMoreUrl = learnMoreUrl;
            AutoCloseSeconds = autoCloseSeconds;
            AdditionalDetailsText = additionalDetailsText;
            AdditionalDetailsContent = additionalDetailsContent;
        }

        public string Title { get; }
        public string MessageSummary { get; }
        public string MessageDetails { get; }
        public Bitmap MessageSummaryIcon { get; }
        public string LearnMoreUrl { get; }
        public int AutoCloseSeconds { get; }
        public string AdditionalDetailsText { get; }
        public FilePath AdditionalDetailsContent { get; }
    }
}
