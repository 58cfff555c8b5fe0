using System;

namespace Autodesk.Http.Retry
{
    /// <summary>
    /// Default backoff: waits grow by the client backoff per retry, between the minimum and the maximum.
    /// </summary>
    public static class RetryConstants
    {
        public static readonly TimeSpan DefaultClientBackoff = TimeSpan.FromSeconds(1);

        public static readonly TimeSpan DefaultMinBackoff = TimeSpan.FromMilliseconds(500);

        public static readonly TimeSpan DefaultMaxBackoff = TimeSpan.FromSeconds(30);
    }
}
