namespace CloudFileApi
{
    /// <summary>
    /// Data container to pass progress data.
    /// </summary>
    public sealed class TransferData
    {
        /// <summary>
        /// Immutable progress snapshot; values are stored unchecked. For example, offset 4096,
        /// length 4096, 8192 transferred of 16384 total means half of the data is done.
        /// </summary>
        public TransferData(long fileOffset, int length, long totalTransferred, long totalToTransfer)
        {
            FileOffset = fileOffset;
            Length = length;
            TotalTransferred = totalTransferred;
            TotalToTransfer = totalToTransfer;
        }

        /// <summary>
        /// Gets the current file offset for the transfer.
        /// </summary>
        public long FileOffset { get; }

        /// <summary>
        /// Gets the length of the data.
        /// </summary>
        /// <remarks>
        /// This method will most likely be called in a loop so this value might change between calls.
        /// </remarks>
        public int Length { get; }

        /// <summary>
        /// Gets the total number of bytes already transferred.
        /// </summary>
        /// <remarks>
        /// This method will most likely be called in a loop so this value might change between calls.
        /// </remarks>
        public long TotalTransferred { get; }

        /// <summary>
        /// Gets the total number of bytes to be transferred.
        /// </summary>
        public long TotalToTransfer { get; }
    }
}
