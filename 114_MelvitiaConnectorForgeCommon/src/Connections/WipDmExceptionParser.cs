/*
 * Extracts the WIP DM error code from a failed HTTP response. It returns null when the exception
 * is null, is not a WipDmException, or has no error attached.
 */
using Autodesk.Http;
using Autodesk.WipDm.Client;

namespace Melvitia.Connector.Forge.Common.Connections
{
    class WipDmExceptionParser : IHttpResponseExceptionParser
    {
        public string GetInternalErrorCode(HttpResponseException httpResponseException)
        {
            var exception = httpResponseException as WipDmException;

            return exception?.WipDmError?.ErrorCode;
        }
    }
}
