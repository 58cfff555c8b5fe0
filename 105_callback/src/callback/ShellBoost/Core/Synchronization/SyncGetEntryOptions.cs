using System.Threading;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Provides data for <see cref="IApplyChangesEndPointSynchronizer.GetChangedEntry"/>
    /// customization hook.
    /// </summary>
    public class SyncGetEntryOptions
    {
        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether to create the requested entry because it is
        /// expected to be a non-existent file system entry.
        /// </para>
        /// </summary>
        /// <value>
        /// The default is <see langword="false"/>.
        /// </value>
        public virtual bool CanCreate { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether when <see cref="CanCreate"/> is <see langword="true"/>,
        /// whether to create the file system entry as temporary.
        /// </para>
        /// </summary>
        /// <value>
        /// The default is <see langword="false"/>.
        /// </value>
        public virtual bool IsTemporary { get; set; }

        /// <summary>
        /// <para>
        /// Gets the job change when available.
        /// </para>
        /// </summary>
        public virtual SyncJobChange JobChange { get; internal set; }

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
