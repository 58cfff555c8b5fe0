/*
 * Passes string reads and disposal through to a framework HttpContent behind the contract's
 * IHttpContent; a null content is rejected with ArgumentNullException when the wrapper is
 * constructed.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Autodesk.HttpClient.Contracts;

namespace Autodesk.HttpClient.Common
{
    internal sealed class HttpContentWrapper : IHttpContent
    {
        private readonly System.Net.Http.HttpContent _content;
        public HttpContentWrapper(System.Net.Http.HttpContent content)
        {
            _content = content ?? throw new ArgumentNullException(nameof(content));
        }

        public void Dispose()
        {
            _content.Dispose();
        }

        public Task<string> ReadAsStringAsync()
        {
            return _content.ReadAsStringAsync();
        }
    }
}
