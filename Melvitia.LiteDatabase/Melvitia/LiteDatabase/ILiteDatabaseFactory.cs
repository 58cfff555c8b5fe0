using LiteDB;

namespace Melvitia.LiteDatabase;

/// <summary>Opens the LiteDB files that the product keeps its state in.</summary>
public interface ILiteDatabaseFactory
{
    /// <summary>Opens the file for this process alone (direct connection); the caller disposes it.</summary>
    ILiteDatabase CreateDirectLiteDatabaseForLocation(string databaseLocation);

    /// <summary>Opens the file so that several processes may use it in turn (shared connection).</summary>
    ILiteDatabase CreateLiteDatabaseForLocation(string databaseLocation);
}
