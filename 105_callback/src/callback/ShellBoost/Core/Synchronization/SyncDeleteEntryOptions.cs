using System.Threading;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Provides data for <see cref="IApplyChangesEndPointSynchronizer.DeleteChangedEntry"/>
    /// customization hook.
    /// </summary>
    public class SyncDeleteEntryOptions
    {
        /// <summary>
        /// Initializes an instance with default options.
        /// </summary>
        public SyncDeleteEntryOptions()
        {
            // Both options default to true, so a delete clears read-only attributes and removes
            // directory contents unless a caller turns them off.
            Unprotect = true;
            Recursive = true;
        }


        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether to remove the read-only attribute, if any,
        /// from the file system entry that will be deleted.
        /// </para>
        /// </summary>
        /// <value>
        /// The default is <see langword="true"/>.
        /// </value>
        public virtual bool Unprotect { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether to delete contents of the directory.
        /// </para>
        /// </summary>
        /// <value>
        /// The default is <see langword="true"/>.
        /// </value>
        public virtual bool Recursive { get; set; }


        /// <summary>
        /// Gets or sets a value that can be polled in order to find out whether the customization
        ///  hook should cancel its work.
        /// </summary>
        /// <value>
        /// The default is <see cref="CancellationToken.None"/>.
        /// </value>
        public virtual CancellationToken CancellationToken { get; set; }


        /// <summary>
        /// Gets the job change when available.
        /// </summary>
        public virtual SyncJobChange JobChange { get; internal set; }
    }
}
