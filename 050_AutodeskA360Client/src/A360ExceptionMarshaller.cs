/*
 * Turns a failed HTTP response into a FluentRestException, returning it rather than throwing it.
 * ApigeeErrorParsing gets the first chance to claim the response. Otherwise the body is read: an
 * empty or whitespace body becomes "No response body", and anything else is deserialized as an
 * A360Errors document.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Fluent.Implementation;
using Newtonsoft.Json;

namespace Autodesk.A360.Client
{
    /// <summary>
    ///     Non-standard exception marshaller.
    /// </summary>
    public class A360ExceptionMarshaller : IExceptionMarshaller
    {
        /// <summary>
        ///     Gets an exception from the response message.
        /// </summary>
        /// <param name="http">Http response message.</param>
        /// <returns>Marshalled Exception</returns>
        public async Task<FluentRestException> GetException(HttpResponseMessage http)
        {
            Check.IsNotNull(http, nameof(http));

            try
            {
                var certProblem = await ApigeeErrorParsing.TryCreateApigeeException(http)
                                                          .ConfigureAwait(false);

                if (certProblem != null)
                {
                    return certProblem;
                }

                var rawContent = await http.Content.ReadAsStringAsync().ConfigureAwait(false);

                if (string.IsNullOrWhiteSpace(rawContent))
                {
                    return new A360Exception(http, "No response body");
                }

                // A body that deserializes to null or to an empty errors list still gives an
                // A360Exception, whose message falls back to "No error content".
                var resource = JsonConvert.DeserializeObject<A360Errors>(rawContent);

                return new A360Exception(resource, http);
            }
            catch (Exception e)
            {
                // Catches failures from the Apigee parse, the body read or malformed JSON, and
                // keeps the caught exception as the inner exception.
                return new A360Exception(http, "Failed to parse response body", e);
            }
        }
    }
}
