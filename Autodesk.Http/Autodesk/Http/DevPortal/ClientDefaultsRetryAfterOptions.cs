using System;

namespace Autodesk.Http.DevPortal
{
    /// <summary>
    /// Honouring Retry-After: waits up to Tolerance are waited out, longer ones refuse calls until they pass.
    /// </summary>
    public sealed class ClientDefaultsRetryAfterOptions
    {
        public string BreakerName { get; set; }

        public TimeSpan Tolerance { get; set; }
    }
}
