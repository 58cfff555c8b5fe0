// Stand-in for FluentHttpClient's HttpClient extensions: starts a request on a route.
using System.Net.Http;

namespace FluentHttpClient
{
    public static class HttpClientExtensions
    {
        public static RestRequestBuilder UsingRoute(this HttpClient client, string route) => new RestRequestBuilder(client, route);
    }
}
