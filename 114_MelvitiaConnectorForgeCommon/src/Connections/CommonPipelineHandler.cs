/*
 * Sits in a REST client pipeline and, for each outgoing request, makes sure an X-Request-ID header
 * exists, captures the request body as text, then sends the request to the next handler inside
 * ServiceCallWrapper.ExecuteAsync. The wrapper gets the logger, request name, service name, URI,
 * request body and request id. The callback then fills in the response body as the output payload
 * and, for non-success status codes, also as the error message.
 */
using Autodesk.DM.Wip;
using Autodesk.DM.Wip.Operations;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.Pipeline;
using System;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Connector.Forge.Common.Connections
{
    internal class CommonPipelineHandler : RestClientPipelineDelegatingHandler
    {
        private readonly Logger _logger;
        private readonly ServiceNames _serviceName;
        private readonly string _requestIdPrefix;

        public CommonPipelineHandler(ServiceNames serviceName, string requestIdPrefix, Logger logger)
        {
            Check.IsNotNull(requestIdPrefix, nameof(requestIdPrefix));
            _serviceName = serviceName;
            _requestIdPrefix = requestIdPrefix;
            _logger = logger;
        }

        public override async Task InvokeAsync(IRestClientContext context, CancellationToken cancellationToken)
        {
            // An id the caller already set is kept and used for logging. Only a missing header
            // gets a new id, which is the prefix followed by a fresh GUID.
            if (!context.RequestContext.HttpRequest.Headers.TryGetValue("X-Request-ID", out string requestId))
            {
                requestId = $"{_requestIdPrefix}{Guid.NewGuid()}";
                context.RequestContext.HttpRequest.Headers.Add("X-Request-ID", requestId);
            }

            string requestBody = null;
            if (context.RequestContext.HttpRequest.Content != null)
            {
                // The body is read before sending so it can be passed to the wrapper as the logged
                // input; requests without content pass null.
                requestBody = await context.RequestContext.HttpRequest.Content.ReadAsStringAsync().ConfigureAwait(false);
            }

            await ServiceCallWrapper.ExecuteAsync(
                _logger, 
                context.RequestContext.RequestName, 
                _serviceName, 
                context.RequestContext.HttpRequest.RequestUri?.ToString(),
                requestBody,
                null,
                requestId,
                async logRequest =>
                {
                    await InnerHandler.SendAsync(context, cancellationToken).ConfigureAwait(false);
                    // This runs after the inner handler returns, and the body is read whatever the
                    // status. The callback returns true in both cases, so a failed status is
                    // recorded on logRequest rather than thrown here.
                    string responseBody = await context.ResponseContext.HttpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                    logRequest.OutputPayload = responseBody;
                    if (!context.ResponseContext.HttpResponse.IsSuccessStatusCode) 
                        logRequest.ErrorMessage = responseBody;
                    return true;
                })
                .ConfigureAwait(false);
        }
    }
}
