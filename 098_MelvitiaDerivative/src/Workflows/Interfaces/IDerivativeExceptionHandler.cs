namespace Melvitia.Derivative.Workflows.Interfaces
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Runs a derivative operation and turns its exceptions into a failure result.
    /// </summary>
    public interface IDerivativeExceptionHandler
    {
        Task<T> ExecuteAsync<T>(Func<Task<T>> operation, T failureResult, string operationName, object? context = null);

        Task<T> ExecuteAsync<T>(Func<Task<T>> operation, Func<Exception, T> failureResultSelector, string operationName, object? context = null);

        T Execute<T>(Func<T> operation, T failureResult, string operationName, object? context = null);
    }
}
