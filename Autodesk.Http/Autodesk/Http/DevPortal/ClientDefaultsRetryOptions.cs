using System;
using Autodesk.Http.Retry;

namespace Autodesk.Http.DevPortal
{
    /// <summary>
    /// Retries of a client: how many, which failures (the strategy), and the backoff: retry n waits
    /// Min + Delta * 2^(n-1), at most Max.
    /// </summary>
    public sealed class ClientDefaultsRetryOptions
    {
        public int Retries { get; set; }

        public TimeSpan Delta { get; set; }

        public TimeSpan Min { get; set; }

        public TimeSpan Max { get; set; }

        public Func<IServiceProvider, IRetryDetectionStrategy> GetStrategy { get; set; }

        public string HandlerName { get; set; }

        public string RetryAfterHandlerName { get; set; }

        public string LinkName { get; set; }
    }
}
