/*
 * Extracts the microservice's own error code from an HTTP failure so the request tracing handler
 * can report it.
 */
using Autodesk.Http;
using Melvitia.Connector.ADrive.DriveMicroService;
using Melvitia.Connector.Forge.Common.Connections;

namespace Melvitia.Connector.ADrive
{
    internal class DriveMicroServiceExceptionParser : IHttpResponseExceptionParser
    {
        public string GetInternalErrorCode(HttpResponseException httpResponseException)
        {
            // Returns null for any other exception type, or when no error body was parsed.
            return (httpResponseException as DriveMicroServiceException)?.DriveMicroServiceError?.ErrorCode;
        }
    }
}
