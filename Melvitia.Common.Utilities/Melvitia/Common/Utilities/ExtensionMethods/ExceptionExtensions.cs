using System;
using Melvitia.Common.Utilities.Exceptions;

namespace Melvitia.Common.Utilities.ExtensionMethods;

public static class ExceptionExtensions
{
    /// <summary>
    /// Searches the exception, its inner exceptions and those of an AggregateException, depth first.
    /// </summary>
    public static T? FindExceptionOfTypeRecursive<T>(this Exception? exception)
        where T : class
    {
        if (exception is null)
        {
            return null;
        }

        if (exception is T found)
        {
            return found;
        }

        if (exception is AggregateException aggregate)
        {
            foreach (var inner in aggregate.InnerExceptions)
            {
                var result = inner.FindExceptionOfTypeRecursive<T>();
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        return exception.InnerException.FindExceptionOfTypeRecursive<T>();
    }
}
