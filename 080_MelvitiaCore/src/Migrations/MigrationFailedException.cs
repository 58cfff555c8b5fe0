using System;

namespace Melvitia.Core.Migrations;

/// <summary>
/// Represents an exception that is thrown when an operation fails during migration.
/// </summary>
public class MigrationFailedException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MigrationFailedException"/> class.
    /// </summary>
    public MigrationFailedException()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MigrationFailedException"/> class with a specified error message.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public MigrationFailedException(string message) : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MigrationFailedException"/> class
    /// with a specified error message and a reference to the inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The error message that explains the reason for the exception.</param>
    /// <param name="innerException">The exception that is the cause of the current exception.</param>
    public MigrationFailedException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
