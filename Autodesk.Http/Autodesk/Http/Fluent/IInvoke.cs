using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.Fluent.Implementation;

namespace Autodesk.Http.Fluent
{
    /// <summary>
    /// A request ready to send. A failed response throws the exception the failure marshaller builds,
    /// or a <see cref="FluentRestException"/>; a timeout throws <see cref="TimeoutException"/>.
    /// </summary>
    public interface IInvoke
    {
        IInvoke WithHeader(string name, string value);

        IInvoke WithRequestTimeout(TimeSpan timeout);

        IInvoke WithExceptionOnFailure(IExceptionMarshaller marshaller);

        /// <summary>The factory may return null to let that failed response be marshalled as an answer.</summary>
        IInvoke WithExceptionOnFailure(Func<HttpResponseMessage, Task<FluentRestException>> exceptionFactory);

        /// <summary>Puts the values in the request's properties, for the handlers to read.</summary>
        IInvoke WithProperties(IDictionary<string, object> properties);

        Task<JsonResponse<T>> GetResponseAsync<T>(CancellationToken cancellationToken = default);

        Task<JsonResponse<T>> GetResponseAsync<T>(JsonResponseMarshaller<T> marshaller, CancellationToken cancellationToken = default);

        Task<JsonResponse<T>> GetResponseAsync<T, TMarshaller>(CancellationToken cancellationToken = default)
            where TMarshaller : JsonResponseMarshaller<T>, new();

        Task<StreamResponse> GetResponseAsStreamAsync(IStreamResponseMarshaller marshaller, CancellationToken cancellationToken = default);

        Task<StreamResponse> GetResponseAsStreamAsync(CancellationToken cancellationToken = default);

        Task<EmptyResponse> SendAsync(CancellationToken cancellationToken = default);

        Task<T> SendAsync<T>(ErrorResponseMarshaller<T> marshaller, CancellationToken cancellationToken = default)
            where T : RestResponse, new();
    }
}
