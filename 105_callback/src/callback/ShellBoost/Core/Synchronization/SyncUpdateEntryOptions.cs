/*
 * Options for updating an entry: whether it may be created, cancellation, and the job change,
 * which is set inside the assembly.
 */
using System.Threading;

namespace callback.ShellBoost.Core.Synchronization
{
    public class SyncUpdateEntryOptions
    {
        public virtual bool CanCreate { get; set; }
        public virtual CancellationToken CancellationToken { get; set; }
        public virtual SyncJobChange JobChange { get; internal set; }
    }
}
