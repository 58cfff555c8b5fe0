using System;
using System.Net.Http;

namespace Autodesk.HttpClient.Common.HttpClientHandlers
{
    internal static class RetryInspection
    {
        /// <summary>
        /// Only hints shorter than five seconds are waited for here.
        /// </summary>
        internal static bool IsRetryAfterResponse(HttpResponseMessage response)
        {
            var retryAfter = GetRetryAfter(response);
            return retryAfter is { } value && value < TimeSpan.FromSeconds(5);
        }

        internal static bool HasRetryAfterHeader(HttpResponseMessage response) => GetRetryAfter(response) is not null;

        internal static TimeSpan? GetRetryAfter(HttpResponseMessage response)
        {
            var header = response?.Headers?.RetryAfter;
            if (header == null)
            {
                return null;
            }

            return header.Date.HasValue ? header.Date.Value - DateTimeOffset.UtcNow : header.Delta;
        }
    }
}
