using System;
using System.Threading.Tasks;
using Polly.CircuitBreaker;

namespace Autodesk.Http.CircuitBreaker
{
    internal sealed class CircuitBreakerPolicy : ICircuitBreakerPolicy
    {
        private readonly AsyncCircuitBreakerPolicy _policy;

        public CircuitBreakerPolicy(string name, AsyncCircuitBreakerPolicy policy)
        {
            Name = name;
            _policy = policy;
        }

        public string Name { get; }

        public async Task<T> ExecuteAsync<T>(Func<Task<T>> action)
        {
            try
            {
                return await _policy.ExecuteAsync(action).ConfigureAwait(false);
            }
            catch (BrokenCircuitException ex)
            {
                throw new RetryAfterBrokenCircuitException($"The circuit '{Name}' is open: calls are refused for now.", ex.InnerException ?? ex);
            }
        }
    }
}
