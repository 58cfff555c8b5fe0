using System;
using Autodesk.Extensions;

namespace Autodesk.FileTransfer.Client.S3Service.Requests
{
    /// <remarks>
    /// Container for Download Part request for Autodesk S3Server APIs
    /// </remarks>
    internal class DownloadPartRequest : S3BaseRequest
    {
        /// <summary>
        /// Constructor for DownloadPart request
        /// </summary>
        /// <param name="startingByte">startingByte to start downloading part from</param>
        /// <param name="endingByte">endingByte to end downloading part at</param>
        /// <param name="totalSize">totalSize of the file being downloaded</param>
        /// <param name="timeout">timeout is the timespan used to terminate the connection through either an automatic or cancelled request</param>
        public DownloadPartRequest(long startingByte,
            long endingByte,
            long totalSize,
            TimeSpan timeout,
            string requestId) : base(timeout, requestId)
        {
            // The range is inclusive at both ends, so startingByte equal to endingByte is a
            // one-byte part, for example 0 to 0.
            Check.IsPositiveOrZero(startingByte, nameof(startingByte));
            Check.IsTrue(endingByte >= startingByte, nameof(endingByte));
            // TotalSize is not checked against endingByte, so a range past the end of the file is
            // not rejected here.
            Check.IsPositiveOrZero(totalSize, nameof(totalSize));

            StartingByte = startingByte;
            EndingByte = endingByte;
            TotalSize = totalSize;
        }
        /// <summary>
        /// StartingByte for DownloadPart request
        /// </summary>
        public long StartingByte { get; }

        /// <summary>
        /// EndingByte for DownloadPart request
        /// </summary>
        public long EndingByte { get; }

        /// <summary>
        /// TotalSize of the file being downloaded
        /// </summary>
        public long TotalSize { get; }
    }
}
