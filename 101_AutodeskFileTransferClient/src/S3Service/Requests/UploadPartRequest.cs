using System;
using System.IO;
using Autodesk.Extensions;

namespace Autodesk.FileTransfer.Client.S3Service.Requests
{
    /// <summary>
    /// Container for Upload Part request for Autodesk S3Server APIs
    /// </summary>
    /// <remarks>Additional constructor parameters needed to set expectations on file stream</remarks>
    internal class UploadPartRequest : S3BaseRequest
    {
        /// <summary>
        /// Constructor for UploadPartRequest
        /// </summary>
        /// <param name="streamGetter">Func for getting the FileStream that is to be uploaded to the bucket.let or get
        /// information from object. The fileStream is an abstract conceptof a stream of bytes
        /// whose length defines the amount of data available for transferring parts to S3</param>
        /// <param name="timeout">timeout is the timespan used to terminate the connection through either an automatic or cancelled request</param>
        public UploadPartRequest(Func<Stream> streamGetter, TimeSpan timeout, string requestId) : base(timeout, requestId)
        {
            // The stream is made only when the getter is called, so each call may open a new
            // stream and the caller of the getter owns and disposes it.
            Check.IsNotNull(streamGetter, nameof(streamGetter));

            StreamGetter = streamGetter;
        }

        /// <summary>
        /// Gets the Func to produce the fileStream is an abstract conceptof a stream of bytes
        /// whose instances defines the amount of data available for transferring parts to S3.
        /// Allows creation of socket stream as late as possible.
        /// </summary>
        /// <value>Gets the StreamGetter property as an abstract concept of a stream of bytes</value>
        public Func<Stream> StreamGetter { get; }
    }
}
