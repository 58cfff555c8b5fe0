/*
 * Adapts the framework's named HttpClient factory to the contract's IHttpClientFactory: each
 * CreateClient call asks the framework for the named client and hands it back in a fresh
 * HttpClientWrapper.
 */
using System;
using Autodesk.HttpClient.Contracts;

namespace Autodesk.HttpClient.Common
{
    internal sealed class HttpClientFactory : IHttpClientFactory
    {
        private readonly System.Net.Http.IHttpClientFactory _factory;

        public HttpClientFactory(System.Net.Http.IHttpClientFactory factory)
        {
            _factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public IHttpClient CreateClient(string name)
        {
            return new HttpClientWrapper(_factory.CreateClient(name));
        }
    }
}
