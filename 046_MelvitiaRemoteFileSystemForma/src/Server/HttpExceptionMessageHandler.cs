/*
 * An HTTP message handler that turns each non-success response into an ExpectedHttpException. A
 * Polly fallback policy handles any response whose status is outside the success range, and its
 * fallback action reads that response's request and body and throws instead of returning a
 * substitute, so callers never receive the failed response. The service name is recorded in the
 * exception's request info.
 */
using System.Net.Http;
using Melvitia.Common.Utilities.Exceptions;
using Microsoft.Extensions.Http;
using Polly;

namespace Melvitia.RemoteFileSystem.Forma.Server;

internal class HttpExceptionMessageHandler : PolicyHttpMessageHandler
{
    internal HttpExceptionMessageHandler(string serviceName, IExpectedExceptionDisplayFormatter formatter)
        : base(GetExceptionPolicy(serviceName, formatter))
    {
    }

    public static IAsyncPolicy<HttpResponseMessage> GetExceptionPolicy(string serviceName, IExpectedExceptionDisplayFormatter formatter)
    {
        var implementation = new Implementation(serviceName, formatter);

        // Only results are handled, not exceptions, so requests that throw pass through unchanged.
        return Policy.HandleResult<HttpResponseMessage>(r => !r.IsSuccessStatusCode)
            .FallbackAsync(
                implementation.FallbackAction,
                Implementation.OnFallbackAsync);
    }

    internal sealed class Implementation
    {
        private readonly string RemoteApi;
        private readonly IExpectedExceptionDisplayFormatter _exceptionFormatter;

        public Implementation(string serviceName, IExpectedExceptionDisplayFormatter formatter)
        {
            RemoteApi = serviceName;
            _exceptionFormatter = formatter;
        }

        /// <summary>
        /// No-op callback the FallbackAsync overload requires.
        /// </summary>
        internal static Task OnFallbackAsync(DelegateResult<HttpResponseMessage> response, Context context)
        {
            return Task.CompletedTask;
        }

        internal async Task<HttpResponseMessage> FallbackAction(
            DelegateResult<HttpResponseMessage> responseToFailedRequest,
            Context context,
            CancellationToken cancellationToken)
        {
            var response = responseToFailedRequest.Result;

            var httpRequestInfo = new HttpRequestInfo(
                response.RequestMessage?.ToString(),
                RemoteApi,
                response.RequestMessage.RequestUri);

            // The body is read before throwing so the error payload travels with the exception.
            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            var responseInfo = HttpResponseInfo.FromResponseError(
                response.StatusCode,
                content);

            throw new ExpectedHttpException(
                httpRequestInfo, responseInfo, formatter: _exceptionFormatter);
        }
    }
}
