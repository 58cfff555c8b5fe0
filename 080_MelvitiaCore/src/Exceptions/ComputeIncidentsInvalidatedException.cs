/*
 * Exception type that carries a message and a required inner exception.
 */
using System;

namespace Melvitia.Core.Exceptions;

public class ComputeIncidentsInvalidatedException : Exception
{
    public ComputeIncidentsInvalidatedException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
