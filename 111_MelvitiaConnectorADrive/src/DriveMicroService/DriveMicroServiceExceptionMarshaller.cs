/*
 * Turns a failed HTTP response into an exception by reading its body as JSON. An empty or
 * whitespace body yields a plain FluentRestException saying "No response body". A body that parses
 * yields a DriveMicroServiceException carrying that error. Anything thrown while reading or
 * parsing yields a DriveMicroServiceException with an empty error, the parse-failure message and
 * the original exception as inner.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Autodesk.Http.Fluent;
using Autodesk.Http.Fluent.Implementation;
using Newtonsoft.Json;

namespace Melvitia.Connector.ADrive.DriveMicroService
{
    internal class DriveMicroServiceExceptionMarshaller : IExceptionMarshaller
    {
        /// <summary>
        /// Virtual so subclasses such as GetDriveInfoExceptionMarshaller can intercept specific
        /// status codes and then fall back here.
        /// </summary>
        public virtual async Task<FluentRestException> GetException(HttpResponseMessage http)
        {
            try
            {
                string responseText = await http.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (string.IsNullOrWhiteSpace(responseText))
                {
                    return new FluentRestException(http, "No response body");
                }

                DriveMicroServiceError deserializeObject = JsonConvert.DeserializeObject<DriveMicroServiceError>(responseText);
                // The JSON literal null deserializes to a null error; this check runs before
                // wrapping, and anything it throws is caught below.
                ExceptionUtils.GetNonNullOrThrow(deserializeObject, "error", "GetException");
                return new DriveMicroServiceException(deserializeObject, http);
            }
            catch (Exception innerException)
            {
                // The exception is returned rather than thrown, so a malformed body still gives
                // the caller a typed exception with the parse error as its cause.
                return new DriveMicroServiceException(new DriveMicroServiceError(null, null, null), http, "Failed to parse response body", innerException);
            }
        }
    }
}
