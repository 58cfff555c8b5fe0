/*
 * A delegating handler that times every outgoing call in a performance log tagged with the service
 * name given at construction. It records the request body and the request name stored by
 * WithCallerContext.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;

namespace Autodesk.HttpClient.Common.HttpClientHandlers
{
    public class CommonMessageHandler : DelegatingHandler
    {
        private readonly string _serviceName;
        private readonly ILogger _logger;

        public const string RequestNameProperty = "RequestName";

        public CommonMessageHandler(string serviceName, ILogger logger)
        {
            _serviceName = serviceName;
            _logger = logger;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var requestPayload = string.Empty;
            if (request.Content != null)
            {
                // The body is read in full before sending so it can be logged as InputPayload.
                requestPayload = await request.Content.ReadAsStringAsync().ConfigureAwait(false);
            }

            string requestName = null;

            if (request.Properties.TryGetValue(RequestNameProperty, out var value))
            {
                requestName = value as string;
            }

            // The using declaration keeps the performance log open until the awaited send
            // finishes, so the timing covers the whole server call; a missing or non-string name
            // is logged as empty.
            using var perfLog = _logger.CreatePerformanceLog(LogType.Info, new [] { _serviceName, "ServerCall" }, new[] { new KeyValuePair<string, string>("InputPayload", requestPayload) }, "{RequestName}", requestName ?? string.Empty);
            return await base.SendAsync(request, cancellationToken);
        }
    }
}
