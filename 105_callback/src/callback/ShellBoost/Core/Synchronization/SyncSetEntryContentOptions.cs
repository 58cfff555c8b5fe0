/*
 * Options for writing an entry's content: byte range, cancellation, and the job change, which can
 * only be set from inside the assembly.
 */
using System.Threading;

namespace callback.ShellBoost.Core.Synchronization
{
    public class SyncSetEntryContentOptions
    {
        public virtual long Offset { get; set; }
        public virtual long Count { get; set; }
        public virtual CancellationToken CancellationToken { get; set; }
        public virtual SyncJobChange JobChange { get; internal set; }
    }
}
