using System;
using System.Runtime.Serialization;

namespace Melvitia.Common.Utilities.Exceptions;

/// <summary>A failed HTTP call: The service refuses files of this extension.</summary>
[Serializable]
public class FileExtensionException : ExpectedHttpException
{
    public FileExtensionException(HttpRequestInfo requestInfo, HttpResponseInfo responseInfo, Exception? innerException, string message)
        : base(requestInfo, responseInfo, innerException, message)
    {
    }

    protected FileExtensionException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
