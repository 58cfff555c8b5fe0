using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace Autodesk.Http.Pipeline
{
    /// <summary>
    /// The context of one HTTP request; every handler of the pipeline that the request passes through
    /// sees the same one. Its properties are the request's properties.
    /// </summary>
    public sealed class RestClientContext : IRestClientContext
    {
        /// <summary>Request property under which a client names the operation it calls.</summary>
        public const string RequestNameProperty = "Autodesk.Http.RequestName";

        /// <summary>Request property under which a client puts its request object (a <see cref="RestMessage"/>).</summary>
        public const string RequestProperty = "Autodesk.Http.Request";

        private static readonly ConditionalWeakTable<HttpRequestMessage, RestClientContext> Contexts = new ConditionalWeakTable<HttpRequestMessage, RestClientContext>();

        private RestClientContext(HttpRequestMessage request)
        {
            RequestContext = new RestRequestContext(request);
        }

        public RestRequestContext RequestContext { get; }

        public RestResponseContext ResponseContext { get; } = new RestResponseContext();

        public IDictionary<string, object> Properties => RequestContext.HttpRequest.Properties;

        /// <summary>The context of <paramref name="request"/>, made on first use.</summary>
        public static RestClientContext Of(HttpRequestMessage request) => Contexts.GetValue(request, r => new RestClientContext(r));
    }
}
