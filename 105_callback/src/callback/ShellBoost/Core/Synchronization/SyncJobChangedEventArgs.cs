/*
 * Carries the kind of job event and the job it concerns; handlers can set the inherited Cancel
 * flag.
 */
using System.ComponentModel;

namespace callback.ShellBoost.Core.Synchronization
{
    public class SyncJobChangedEventArgs : CancelEventArgs
    {
        public SyncJobChangedEventArgs(SyncJobChangedEventType type, SyncJob job)
        {
            Type = type;
            Job = job;
        }

        public SyncJobChangedEventType Type { get; }
        public SyncJob Job { get; }
    }
}
