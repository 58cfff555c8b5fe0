/*
 * Request for an object's details that carries only the timeout and request ID checked by
 * OssBaseRequest.
 */
using System;

namespace Autodesk.FileTransfer.Client.OssService.Requests
{
    internal class GetObjectDetailsRequest : OssBaseRequest
    {
        public GetObjectDetailsRequest(TimeSpan timeout, string requestId)
            : base(timeout, requestId) { }
    }
}
