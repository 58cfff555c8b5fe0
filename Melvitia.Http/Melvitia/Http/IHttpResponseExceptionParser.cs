using Autodesk.Http;

namespace Melvitia.Http;

/// <summary>Reads a service's error out of a failed call, for the handler that turns it into the program's exceptions.</summary>
public interface IHttpResponseExceptionParser
{
    /// <summary>Whether the service's error names <paramref name="errorCode"/>.</summary>
    bool HasMatchingInternalErrorCode(HttpResponseException httpResponseException, string errorCode);

    /// <summary>A short text of the error, for display and logs.</summary>
    string GetErrorSummary(HttpResponseException httpResponseException);
}
