using System;
using System.IO;
using LiteDB;
using Melvitia.LiteDatabase.Contracts.Exceptions;

namespace Melvitia.LiteDatabase;

public sealed class LiteDatabaseFactory : ILiteDatabaseFactory
{
    public ILiteDatabase CreateDirectLiteDatabaseForLocation(string databaseLocation)
        => Open(databaseLocation, ConnectionType.Direct);

    public ILiteDatabase CreateLiteDatabaseForLocation(string databaseLocation)
        => Open(databaseLocation, ConnectionType.Shared);

    private static ILiteDatabase Open(string databaseLocation, ConnectionType connection)
    {
        if (string.IsNullOrEmpty(databaseLocation))
        {
            throw new ArgumentException("A database location is required.", nameof(databaseLocation));
        }

        var folder = Path.GetDirectoryName(Path.GetFullPath(databaseLocation));
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }

        try
        {
            return new LiteDB.LiteDatabase(new ConnectionString { Filename = databaseLocation, Connection = connection });
        }
        catch (LiteException ex) when (ex.ErrorCode == LiteException.INVALID_DATABASE || ex.ErrorCode == LiteException.FILE_NOT_FOUND)
        {
            throw new LiteDatabaseOpenException(databaseLocation, ex);
        }
    }
}
