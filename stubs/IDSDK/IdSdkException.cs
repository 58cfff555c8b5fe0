// Stand-in for the identity SDK's managed wrapper (Autodesk.IDSDK): a failed call.
using System;

namespace Autodesk.IDSDK
{
    public class IdSdkException : Exception
    {
        public IdSdkException(idsdk_status_code statusCode)
            : base($"Identity SDK call failed: {statusCode}.")
        {
            StatusCode = statusCode;
        }

        public idsdk_status_code StatusCode { get; }
    }
}
