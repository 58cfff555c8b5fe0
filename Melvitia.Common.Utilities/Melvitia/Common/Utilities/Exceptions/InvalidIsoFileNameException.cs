using System;
using System.Runtime.Serialization;

namespace Melvitia.Common.Utilities.Exceptions;

/// <summary>A failed HTTP call: The file's name breaks the project's naming standard.</summary>
[Serializable]
public class InvalidIsoFileNameException : ExpectedHttpException
{
    public InvalidIsoFileNameException(HttpRequestInfo requestInfo, HttpResponseInfo responseInfo, Exception? innerException, string message)
        : base(requestInfo, responseInfo, innerException, message)
    {
    }

    protected InvalidIsoFileNameException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
