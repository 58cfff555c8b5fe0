using System;
using System.Reflection;

namespace Melvitia.Common.Utilities.Exceptions;

public static class ExceptionSourceExtensions
{
    /// <summary>
    /// The exception that started it all: wrappers (aggregate, reflection invocation, type
    /// initialisation) are unwrapped down to the first inner exception they carry.
    /// </summary>
    public static Exception GetFirstSourceException(this Exception exception)
    {
        var current = exception;
        while (true)
        {
            Exception? inner = current switch
            {
                AggregateException aggregate when aggregate.InnerExceptions.Count > 0 => aggregate.InnerExceptions[0],
                TargetInvocationException invocation => invocation.InnerException,
                TypeInitializationException typeInit => typeInit.InnerException,
                _ => null,
            };

            if (inner == null)
            {
                return current;
            }

            current = inner;
        }
    }
}
