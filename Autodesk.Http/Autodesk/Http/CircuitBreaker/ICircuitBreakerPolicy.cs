using System;
using System.Threading.Tasks;

namespace Autodesk.Http.CircuitBreaker
{
    /// <summary>
    /// Runs calls through a circuit; while it is open calls fail at once with <see cref="RetryAfterBrokenCircuitException"/>.
    /// </summary>
    public interface ICircuitBreakerPolicy
    {
        Task<T> ExecuteAsync<T>(Func<Task<T>> action);
    }
}
