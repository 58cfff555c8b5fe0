/*
 * Reads the Retry-After header of HTTP responses and classifies short waits.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace Melvitia.RemoteFileSystem.Forma.Server;
internal static class RetryInspection
{
    internal static bool IsRetryAfterResponse(HttpResponseMessage response)
    {
        var retryAfter = GetRetryAfter(response);
        // True only when a delay exists and is under five seconds: a 10-second delta gives false,
        // while a past date gives a negative span and counts as short.
        return retryAfter is { } value && value < TimeSpan.FromSeconds(5);
    }

    public static bool HasRetryAfterHeader(HttpResponseMessage response)
        => GetRetryAfter(response) is not null;

    public static TimeSpan? GetRetryAfter(HttpResponseMessage response)
    {
        var h = (response?.Headers?.RetryAfter);
        if (h == null) return null;
        // A date becomes the remaining delay measured against the current UTC time.
        return h.Date.HasValue
            ? h.Date.Value - DateTime.UtcNow
            : h.Delta;
    }
}
