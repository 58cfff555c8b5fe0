using System;

namespace Melvitia.LiteDatabase.Contracts.Exceptions;

/// <summary>The database file at a location could not be opened as a LiteDB database.</summary>
[Serializable]
public sealed class LiteDatabaseOpenException : Exception
{
    public LiteDatabaseOpenException(string databaseLocation, Exception innerException)
        : base($"The database at '{databaseLocation}' could not be opened.", innerException)
    {
        DatabaseLocation = databaseLocation;
    }

    public string DatabaseLocation { get; }
}
