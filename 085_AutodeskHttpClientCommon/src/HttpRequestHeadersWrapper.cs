/*
 * Lets contract code read and change a framework request header collection through
 * IHttpRequestHeaders. Every member forwards to the wrapped collection, so changes land on it
 * directly, and Add keeps the framework's checks on header names and values.
 */
using System;
using System.Net.Http.Headers;
using Autodesk.HttpClient.Contracts;

namespace Autodesk.HttpClient.Common
{
    internal sealed class HttpRequestHeadersWrapper : IHttpRequestHeaders
    {
        private readonly HttpRequestHeaders _headers;

        public HttpRequestHeadersWrapper(HttpRequestHeaders headers)
        {
            _headers = headers ?? throw new ArgumentNullException(nameof(headers));
        }

        public bool? ConnectionClose
        {
            get => _headers.ConnectionClose;
            set => _headers.ConnectionClose = value;
        }

        public void Add(string name, string value)
        {
            _headers.Add(name, value);
        }

        public bool Remove(string name)
        {
            return _headers.Remove(name);
        }
    }
}
