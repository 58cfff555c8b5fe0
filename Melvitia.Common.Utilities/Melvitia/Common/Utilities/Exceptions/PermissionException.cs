using System;
using System.Runtime.Serialization;

namespace Melvitia.Common.Utilities.Exceptions;

/// <summary>A failed HTTP call: The user lacks the permission for the call.</summary>
[Serializable]
public class PermissionException : ExpectedHttpException
{
    public PermissionException(HttpRequestInfo requestInfo, HttpResponseInfo responseInfo, Exception? innerException, string message)
        : base(requestInfo, responseInfo, innerException, message)
    {
    }

    protected PermissionException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
