using System;
using System.Collections.Generic;
using System.Net;

namespace Autodesk.Http.CircuitBreaker
{
    public interface ICircuitBreakerPolicyFactory
    {
        /// <summary>
        /// A circuit counting the <typeparamref name="TException"/>s that <paramref name="shouldBreak"/> accepts,
        /// plus failed responses with one of <paramref name="additionalBreakCodes"/>, as failures.
        /// </summary>
        ICircuitBreakerPolicy CreatePolicy<TException>(
            CircuitBreakerConfig config,
            Func<TException, bool> shouldBreak,
            Action<Exception, TimeSpan> onBreak = null,
            IEnumerable<HttpStatusCode> additionalBreakCodes = null)
            where TException : Exception;
    }
}
