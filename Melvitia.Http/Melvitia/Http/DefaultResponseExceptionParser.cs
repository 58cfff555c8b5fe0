using Autodesk.Http;
using Autodesk.Http.Fluent.Implementation;

namespace Melvitia.Http;

/// <summary>
/// The parser for services whose errors have no format of their own; parsers of a format derive from it.
/// </summary>
public class DefaultResponseExceptionParser : IHttpResponseExceptionParser
{
    /// <summary>A plain failed call carries no error codes that could match.</summary>
    public virtual bool HasMatchingInternalErrorCode(HttpResponseException httpResponseException, string errorCode)
    {
        return false;
    }

    /// <summary>
    /// The service's own summary when the client read one, otherwise the status of the answer
    /// (for example "404 Not Found"), otherwise the exception's message; never null.
    /// </summary>
    public virtual string GetErrorSummary(HttpResponseException httpResponseException)
    {
        if (httpResponseException is FluentRestException { Summary: { Length: > 0 } summary })
        {
            return summary;
        }

        var response = httpResponseException.Response;
        return response == null ? httpResponseException.Message : $"{(int)response.StatusCode} {response.ReasonPhrase}";
    }
}
