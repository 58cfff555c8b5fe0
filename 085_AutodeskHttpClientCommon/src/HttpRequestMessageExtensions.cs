/*
 * Names a request for logging and errors: the name stored by WithCallerContext when one is
 * present, otherwise the full request URI as a string.
 */
using System.Net.Http;
using Autodesk.HttpClient.Common.HttpClientHandlers;

namespace Autodesk.HttpClient.Common
{
    public static class HttpRequestMessageExtensions
    {
        public static string GetRequestName(this HttpRequestMessage request)
        {
            if (request.Properties.TryGetValue(CommonMessageHandler.RequestNameProperty, out var requestName))
            {
                return requestName.ToString();
            }

            return request.RequestUri.ToString();
        }
    }
}
