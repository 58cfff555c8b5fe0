using System;
using System.IO;

namespace Melvitia.Common.Utilities.Exceptions;

public static class ExceptionUtils
{
    private const int ErrorHandleDiskFull = unchecked((int)0x80070027);
    private const int ErrorDiskFull = unchecked((int)0x80070070);

    /// <summary>
    /// True for exceptions that only a bug raises; callers let these through their catch-alls.
    /// </summary>
    public static bool IsKnownProgrammingException(this Exception exception)
    {
        return exception is NullReferenceException
            || exception is ArgumentException
            || exception is InvalidCastException
            || exception is IndexOutOfRangeException
            || exception is NotImplementedException
            || exception is DivideByZeroException
            || exception is AccessViolationException
            || exception is InvalidProgramException
            || exception is OutOfMemoryException
            || exception is StackOverflowException;
    }

    public static bool IsInsufficientDiskSpace(Exception exception)
    {
        for (var e = exception; e != null; e = e.InnerException)
        {
            if (e is IOException && (e.HResult == ErrorDiskFull || e.HResult == ErrorHandleDiskFull))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Runs the work; an exception the predicate picks is replaced by the one the factory makes
    /// from the message and the original, any other passes through unchanged.
    /// </summary>
    public static TResult WrapExceptions<TResult>(
        Func<TResult> work,
        string message,
        Func<Exception, bool> shouldWrap,
        Func<string, Exception, Exception> wrapException)
    {
        try
        {
            return work();
        }
        catch (Exception ex) when (shouldWrap(ex))
        {
            throw wrapException(message, ex);
        }
    }

    /// <summary>Returns the default value when the work throws an exception the predicate picks.</summary>
    public static TResult IgnoreExceptions<TResult>(this Func<TResult> work, Func<Exception, bool> isIgnored, TResult defaultValue)
    {
        try
        {
            return work();
        }
        catch (Exception ex) when (isIgnored(ex))
        {
            return defaultValue;
        }
    }

    /// <summary>Runs the work; an exception the predicate picks is swallowed, any other passes through.</summary>
    public static void IgnoreExceptions(this Action work, Func<Exception, bool> isIgnored)
    {
        try
        {
            work();
        }
        catch (Exception ex) when (isIgnored(ex))
        {
        }
    }

    public static TResult? IgnoreExceptionsOfType<TResult, TException>(Func<TResult> work)
        where TException : Exception
    {
        try
        {
            return work();
        }
        catch (TException)
        {
            return default;
        }
    }

    /// <summary>Runs the cleanup when the work throws, then rethrows.</summary>
    public static TResult ExecuteOrOnException<TResult>(Func<TResult> work, Action onException)
    {
        try
        {
            return work();
        }
        catch
        {
            onException();
            throw;
        }
    }
}
