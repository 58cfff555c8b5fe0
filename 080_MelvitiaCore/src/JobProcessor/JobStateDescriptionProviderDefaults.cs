/*
 * Supplies per-state text from five format strings given at construction. Queued, running and
 * complete text return their strings unchanged. Archived text fills {0} with the job's
 * ArchivedDateTime, and error text fills {0} with the failure message. Fatal and Created are not
 * overridden, so fatal jobs reuse the error text through the base class and created jobs get an
 * empty string.
 */
using System.Globalization;
using Autodesk.Extensions;

namespace Melvitia.Core.JobProcessor
{
   internal class JobStateDescriptionProviderDefaults<TJob> : JobStateTextProvider<TJob> where TJob : IJobInternal
   {
        protected string QueuedFormatString { get; }
        protected string RunningFormatString { get; }
        protected string CompleteFormatString { get; }
        protected string ArchivedFormatString { get; }
        protected string ErrorFormatString { get; }

        public JobStateDescriptionProviderDefaults(
            string queuedFormatString,
            string runningFormatString,
            string completeFormatString,
            string archivedFormatString,
            string errorFormatString)
        {
            // All five strings are required, so a missing one fails at construction rather than
            // when text is requested.
            Check.IsNotNull(queuedFormatString, nameof(queuedFormatString));
            Check.IsNotNull(runningFormatString, nameof(runningFormatString));
            Check.IsNotNull(completeFormatString, nameof(completeFormatString));
            Check.IsNotNull(archivedFormatString, nameof(archivedFormatString));
            Check.IsNotNull(errorFormatString, nameof(errorFormatString));

            QueuedFormatString = queuedFormatString;
            RunningFormatString = runningFormatString;
            CompleteFormatString = completeFormatString;
            ArchivedFormatString= archivedFormatString;
            ErrorFormatString = errorFormatString;
        }

        protected override string GetQueuedText(TJob job)
        {
            // Returned as is: braces in the queued, running and complete strings are not treated
            // as placeholders.
            return QueuedFormatString;
        }

        protected override string GetRunningText(TJob job)
        {
            return RunningFormatString;
        }

        protected override string GetCompleteText(TJob job)
        {
            return CompleteFormatString;
        }

        protected override string GetArchivedText(TJob job)
        {
            // Formatted with the current culture, so a date in {0} follows the user's locale. A
            // malformed format string throws FormatException here.
            return string.Format(CultureInfo.CurrentCulture, ArchivedFormatString, job.ArchivedDateTime);
        }

        protected override string GetErrorText(TJob job)
        {
            return string.Format(CultureInfo.CurrentCulture, ErrorFormatString, GetErrorMessage(job));
        }

        protected static string GetErrorMessage(IJob job)
        {
            // Both failure states carry details with a message. Any other state returns null,
            // which string.Format renders as an empty string.
            switch (job.State)
            {
                case JobState.Error jobError:
                    return jobError.Details.Message;
                case JobState.Fatal jobError:
                    return jobError.Details.Message;
                default:
                    return null;
            }
        }
   }
}
