/*
 * Wraps a framework response behind IHttpResponseMessage. The content wrapper is built at
 * construction, so a null Content makes construction throw ArgumentNullException, and Dispose
 * disposes the whole response.
 */
using System;
using System.Net.Http;
using Autodesk.HttpClient.Contracts;

namespace Autodesk.HttpClient.Common
{
    internal sealed class HttpResponseMessageWrapper : IHttpResponseMessage
    {
        private readonly HttpResponseMessage _response;
        public HttpResponseMessageWrapper(HttpResponseMessage response)
        {
            _response = response ?? throw new ArgumentNullException(nameof(response));
            Content = new HttpContentWrapper(response.Content);
        }

        public IHttpContent Content { get; }

        public void Dispose()
        {
            _response.Dispose();
        }
    }
}
