using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.HttpClient.Contracts
{
    /// <summary>
    /// An HTTP client that callers can replace in tests.
    /// </summary>
    public interface IHttpClient : IDisposable
    {
        IHttpRequestHeaders DefaultRequestHeaders { get; }

        Task<IHttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken);
    }
}
