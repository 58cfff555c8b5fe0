using System;
using System.Net;
using System.Net.Http;

namespace Autodesk.Http.Retry
{
    /// <summary>
    /// Retries transport failures, timeouts, throttling (429) and server errors (5xx).
    /// </summary>
    public sealed class HttpRetryDetectionStrategy : IRetryDetectionStrategy
    {
        public bool ShouldRetry(HttpResponseMessage response, Exception exception)
        {
            if (response == null)
            {
                return exception is HttpRequestException || exception is TimeoutException;
            }

            var status = (int)response.StatusCode;
            return status >= 500 || response.StatusCode == HttpStatusCode.RequestTimeout || status == 429;
        }
    }
}
