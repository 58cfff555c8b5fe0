/*
 * Runs the rest of the HTTP request pipeline and turns its failures into HttpExpectedException for
 * callers. A TimeoutException becomes a gateway-timeout exception. An HttpResponseException
 * becomes one that carries the response status, request URI, response text and this handler's
 * service name. A pluggable parser supplies the internal error code for response failures.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.Pipeline;

namespace Melvitia.Connector.Forge.Common.Connections
{
    public class HttpRequestTranslationHandler : RestClientPipelineDelegatingHandler
    {
        private readonly string _serviceName;
        private readonly IHttpResponseExceptionParser _exceptionParser;

        /// <summary>
        /// The default parser returns null, so response failures get no internal error code.
        /// </summary>
        public HttpRequestTranslationHandler(string serviceName) : this(serviceName, new DefaultHttpExceptionParser())
        {

        }

        public HttpRequestTranslationHandler(string serviceName, IHttpResponseExceptionParser exceptionParser)
        {
            Check.IsNotNull(exceptionParser, nameof(exceptionParser));
            _serviceName = serviceName;
            _exceptionParser = exceptionParser;
        }

        public override async Task InvokeAsync(IRestClientContext context, CancellationToken cancellationToken)
        {
            try
            {
                // Only the two exception types below are translated; any other exception from
                // later handlers propagates unchanged.
                await base.InvokeAsync(context, cancellationToken).ConfigureAwait(false);
            }
            catch (TimeoutException ex)
            {
                // A timeout never received a response, so it is reported as 504 GatewayTimeout and
                // wraps the original exception.
                var timeoutException = HttpExpectedException.CreateResponseException(HttpStatusCode.GatewayTimeout, ex);
                timeoutException.InternalErrorCode = "TimeoutException";
                throw timeoutException;
            }
            catch (HttpResponseException httpResponseException)
            {
                // When the response has no RequestMessage, both the URI string and the Uri
                // argument are null.
                var responseException = HttpExpectedException.CreateResponseException(
                        httpResponseException.Response.StatusCode,
                        httpResponseException.Response.RequestMessage?.RequestUri.ToString(),
                        httpResponseException.Response.ToString(),
                        _serviceName,
                        httpResponseException.Response.RequestMessage?.RequestUri,
                        null,
                        httpResponseException);
                responseException.InternalErrorCode = _exceptionParser.GetInternalErrorCode(httpResponseException);
                throw responseException;
            }
        }
    }

    class DefaultHttpExceptionParser : IHttpResponseExceptionParser
    {
        public string GetInternalErrorCode(HttpResponseException httpResponseException) => null;
    }
}
