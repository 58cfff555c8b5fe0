using System.Threading;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Provides data for <see cref="IEnumerateEntriesEndPointSynchronizer.EnumerateEntries"/>
    /// customization hook.
    /// </summary>
    public class SyncEnumerateEntriesOptions
    {
        /// <summary>
        /// <para>
        /// Gets or sets a value indicating the entry enumeration level.
        /// </para>
        /// </summary>
        public virtual EnumerationLevel Level { get; set; }

        /// <summary>
        /// Gets or sets a value that can be polled in order to find out whether the customization
        ///  hook should cancel its work.
        /// </summary>
        /// <value>
        /// The default is <see cref="CancellationToken.None"/>.
        /// </value>
        public virtual CancellationToken CancellationToken { get; set; }
    }
}
