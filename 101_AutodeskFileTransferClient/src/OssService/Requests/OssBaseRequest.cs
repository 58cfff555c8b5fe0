using System;
using Autodesk.Extensions;

namespace Autodesk.FileTransfer.Client.OssService.Requests
{
    /// <summary>
    /// Common timeout and request id for every request type.
    /// </summary>
    internal class OssBaseRequest
    {
        /// <summary>
        /// Request's overall timeout
        /// </summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// Unique string to identify the request e.g. GUID
        /// </summary>
        public string RequestId { get; set; }

        public OssBaseRequest(TimeSpan timeout, string requestId)
        {
            // TimeSpan is a value type, so only the positive-seconds check has effect. A zero
            // timeout is rejected.
            Check.IsNotNull(timeout, nameof(timeout));
            Check.IsPositive(timeout.TotalSeconds, nameof(timeout));

            Check.IsNotNull(requestId, nameof(requestId));

            Timeout = timeout;
            RequestId = requestId;
        }
    }
}
