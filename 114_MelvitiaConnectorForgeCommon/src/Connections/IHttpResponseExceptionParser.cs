using Autodesk.Http;

namespace Melvitia.Connector.Forge.Common.Connections
{
    /// <summary>
    /// Reads a service's own error code out of a failed response, for <see cref="HttpRequestTranslationHandler"/>.
    /// </summary>
    public interface IHttpResponseExceptionParser
    {
        /// <summary>The service's error code, or null when the response carries none.</summary>
        string GetInternalErrorCode(HttpResponseException httpResponseException);
    }
}
