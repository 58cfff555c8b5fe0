/*
 * Runs an operation and converts any exception into a fallback value, so callers need no try/catch
 * of their own. Two async overloads take either a fixed failure result or a selector that picks
 * one from the exception; the fixed form simply wraps its value in a selector. Failures are logged
 * with the operation name, the exception type and message, and a JSON form of the context.
 */
#nullable enable
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Http;
using Melvitia.Derivative.Workflows.Interfaces;
using Newtonsoft.Json;

namespace Melvitia.Derivative.Workflows.Handlers;

/// <summary>
/// Handles exception management for derivative operations.
/// </summary>
public sealed class DerivativeExceptionHandler : IDerivativeExceptionHandler
{
    private readonly ILogger _logger;

    public DerivativeExceptionHandler(ILogger logger)
    {
        _logger = logger;
    }

    public Task<T> ExecuteAsync<T>(
        Func<Task<T>> operation,
        T failureResult,
        string operationName,
        object? context = null)
    {
        return ExecuteAsync(operation, _ => failureResult, operationName, context);
    }

    public async Task<T> ExecuteAsync<T>(
        Func<Task<T>> operation,
        Func<Exception, T> failureResultSelector,
        string operationName,
        object? context = null)
    {
        try
        {
            // Awaiting inside the try catches faults of the returned task as well as exceptions
            // thrown before the task is created.
            return await operation().ConfigureAwait(false);
        }
        catch (OperationCanceledException ex)
        {
            return failureResultSelector(ex);
        }
        catch (Exception ex)
        {
            LogException(ex, operationName, context);
            return failureResultSelector(ex);
        }
    }

    public T Execute<T>(
        Func<T> operation,
        T failureResult,
        string operationName,
        object? context = null)
    {
        try
        {
            return operation();
        }
        catch (Exception ex)
        {
            LogException(ex, operationName, context);
            return failureResult;
        }
    }

    private void LogException(Exception ex, string operationName, object? context)
    {
        // The context is serialized as one-line JSON, or as "none" when it is absent.
        var contextString = context != null ? JsonConvert.SerializeObject(context, Formatting.None) : "none";
        _logger.Log(
            LogType.Error,
            null,
            null,
            ex,
            "{0} failed - {1}: {2}. Context: {3}",
            operationName, ex.GetType().Name, ex.Message, contextString);
    }
}
