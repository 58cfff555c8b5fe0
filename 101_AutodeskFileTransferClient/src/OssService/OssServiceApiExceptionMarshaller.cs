/*
 * Turns a failed OSS HTTP response into an OssServiceApiException by reading the body as JSON into
 * OssServiceApiError. The exception is returned for the fluent client to raise, not thrown here.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Autodesk.Http.Fluent.Implementation;
using Newtonsoft.Json;

namespace Autodesk.FileTransfer.Client.OssService
{
    /// <summary>
    /// OSS Api Exception Marshaller.
    /// </summary>
    /// <seealso cref="Autodesk.Http.Fluent.Implementation.IExceptionMarshaller" />
    internal class OssServiceApiExceptionMarshaller : IExceptionMarshaller
    {
        /// <summary>
        /// Creates the Marshalled Exception.
        /// </summary>
        /// <param name="http">The HTTP.</param>
        /// <returns>Task&lt;FluentRestException&gt;.</returns>
        public virtual async Task<FluentRestException> GetException(HttpResponseMessage http)
        {
            try
            {
                var responseBody = await http.Content.ReadAsStringAsync().ConfigureAwait(false);
                var serviceError = JsonConvert.DeserializeObject<OssServiceApiError>(responseBody);
                return new OssServiceApiException(serviceError, http);
            }
            catch (Exception e)
            {
                // A read or JSON failure still yields an exception for the same response, with
                // custom code "Failed to parse response body" and the original error as inner
                // exception.
                return new OssServiceApiException("Failed to parse response body", http, e);
            }
        }
    }
}
