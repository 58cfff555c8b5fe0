using System;
using System.Runtime.Serialization;

namespace Melvitia.Common.Utilities.Exceptions;

/// <summary>A failed HTTP call whose access token the service refused.</summary>
[Serializable]
public class InvalidTokenExpectedHttpException : ExpectedHttpException, IInvalidTokenException
{
    public InvalidTokenExpectedHttpException(HttpRequestInfo requestInfo, HttpResponseInfo responseInfo, Exception? innerException, string message)
        : base(requestInfo, responseInfo, innerException, message)
    {
        IsAuthenticationError = true;
    }

    protected InvalidTokenExpectedHttpException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
