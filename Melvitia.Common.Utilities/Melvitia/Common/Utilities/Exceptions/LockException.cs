using System;
using System.Runtime.Serialization;

namespace Melvitia.Common.Utilities.Exceptions;

/// <summary>A failed HTTP call: The file is locked (reserved) by someone else.</summary>
[Serializable]
public class LockException : ExpectedHttpException
{
    public LockException(HttpRequestInfo requestInfo, HttpResponseInfo responseInfo, Exception? innerException, string message)
        : base(requestInfo, responseInfo, innerException, message)
    {
    }

    protected LockException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
