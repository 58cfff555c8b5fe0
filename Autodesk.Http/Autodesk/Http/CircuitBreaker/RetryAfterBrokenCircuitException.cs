using System;

namespace Autodesk.Http.CircuitBreaker
{
    /// <summary>
    /// A call refused because its circuit is open; the inner exception is the failure that opened it.
    /// </summary>
    public sealed class RetryAfterBrokenCircuitException : Exception
    {
        public RetryAfterBrokenCircuitException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
