using System;
using System.Net.Http;

namespace Autodesk.Http.Retry
{
    /// <summary>
    /// Tells whether a failed attempt (a response, or an exception when no response came) is worth retrying.
    /// </summary>
    public interface IRetryDetectionStrategy
    {
        bool ShouldRetry(HttpResponseMessage response, Exception exception);
    }
}
