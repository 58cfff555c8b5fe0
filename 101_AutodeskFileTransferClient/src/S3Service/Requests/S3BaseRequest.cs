using System;
using Autodesk.Extensions;

namespace Autodesk.FileTransfer.Client.S3Service.Requests
{
    /// <summary>
    /// BaseRequest for all S3 Requests for basic properties
    /// </summary>
    internal class S3BaseRequest
    {
        /// <summary>
        /// Constructor for S3BaseRequest
        /// </summary>
        /// <param name="timeout">timeout is the timespan used to terminate the connection through either an automatic or cancelled request</param>
        public S3BaseRequest(TimeSpan timeout, string requestId)
        {
            // TimeSpan is a value type, so this null check always passes; the positive check is
            // what rejects zero or negative timeouts.
            Check.IsNotNull(timeout, nameof(timeout));
            Check.IsPositive(timeout.TotalSeconds, nameof(timeout));
            // An empty requestId passes; only null is rejected.
            Check.IsNotNull(requestId, nameof(requestId));

            Timeout = timeout;
            RequestId = requestId;
        }

        /// <summary>
        /// Gets or sets the timeout property.
        /// </summary>
        /// <value>Returns timeout object.</value>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// Gets or sets the requestId property.
        /// </summary>
        /// <value>Returns requestId object.</value>
        public string RequestId { get; set; }
    }
}
