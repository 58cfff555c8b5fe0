using System.Threading;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Provides data for <see cref="IApplyChangesEndPointSynchronizer.GetChangedEntryContent"/>
    /// customization hook.
    /// </summary>
    public class SyncGetEntryContentOptions
    {
        /// <summary>
        /// Initializes an instance with default segment count and buffer size.
        /// </summary>
        public SyncGetEntryContentOptions()
        {
            // Count defaults to long.MaxValue, which reads from Offset to the end of the content.
            Count = long.MaxValue;
            // 64 * 1024 gives the documented default of 65536 bytes; it is a suggestion only.
            BufferSize = 64 * 1024;
        }


        /// <summary>
        /// <para>
        /// Gets or sets a value indicating the beginning of the segment of the entry contents,
        /// starting at zero.
        /// </para>
        /// </summary>
        /// <value>
        /// The default is <c>0</c>.
        /// </value>
        public virtual long Offset { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets a value indicating the number of bytes to read.
        /// </para>
        /// </summary>
        /// <value>
        /// The default is the maximum.
        /// </value>
        public virtual long Count { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets a value indicating the suggested buffer size.
        /// </para>
        /// </summary>
        /// <value>
        /// The default is <c>65536</c>.
        /// </value>
        public virtual int BufferSize { get; set; }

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
