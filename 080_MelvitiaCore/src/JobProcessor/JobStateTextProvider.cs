/*
 * Maps a job's current state to display text by switching on the state's runtime type and calling
 * one overridable hook per state. Every hook returns an empty string unless a subclass overrides
 * it, and the fatal hook defaults to the error hook.
 */
using System;
using Autodesk.Extensions;

namespace Melvitia.Core.JobProcessor
{
    internal class JobStateTextProvider<TJob> : IJobTextProvider<TJob> where TJob : IJobInternal
    {
        public JobStateTextProvider()
        {
        }

        public string GetJobText(TJob job)
        {
            Check.IsNotNull(job, nameof(job));

            switch (job.State)
            {
                case JobState.Created _:
                    return GetCreatedText(job);

                case JobState.Queued _:
                    return GetQueuedText(job);

                case JobState.Running _:
                    return GetRunningText(job);

                case JobState.Complete _:
                    return GetCompleteText(job);

                case JobState.Archived _:
                    return GetArchivedText(job);

                case JobState.Error _:
                    return GetErrorText(job);

                case JobState.Fatal _:
                    return GetFatalText(job);

                // Reached for a state type without a case, and also when State is null, since type
                // patterns never match null.
                default:
                    throw new InvalidOperationException(
                        $"Template for job {job.GetType().Name} state {job.State} does not exist in resources");
            }
        }

        protected virtual string GetCreatedText(TJob job) => "";
        protected virtual string GetQueuedText(TJob job) => "";
        protected virtual string GetRunningText(TJob job) => "";
        protected virtual string GetCompleteText(TJob job) => "";
        protected virtual string GetArchivedText(TJob job) => "";
        protected virtual string GetErrorText(TJob job) => "";

        /// <summary>
        /// Fatal jobs show the error text unless a subclass gives them their own.
        /// </summary>
        protected virtual string GetFatalText(TJob job) => GetErrorText(job);
    }
}
