using System;
using System.Runtime.Serialization;

namespace Melvitia.Common.Utilities.Exceptions;

/// <summary>A failed HTTP call: The file's attributes break the project's naming standard.</summary>
[Serializable]
public class InvalidIsoFileAttributeException : ExpectedHttpException
{
    public InvalidIsoFileAttributeException(HttpRequestInfo requestInfo, HttpResponseInfo responseInfo, Exception? innerException, string message)
        : base(requestInfo, responseInfo, innerException, message)
    {
    }

    protected InvalidIsoFileAttributeException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
