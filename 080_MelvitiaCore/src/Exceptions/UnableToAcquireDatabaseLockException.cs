/*
 * Sealed exception that carries a message and an optional inner exception, which defaults to null.
 */
using System;

namespace Melvitia.Core.Exceptions;

public sealed class UnableToAcquireDatabaseLockException : Exception
{
    public UnableToAcquireDatabaseLockException(string message, Exception? inner = null) : base(message, inner)
    {
    }
}
