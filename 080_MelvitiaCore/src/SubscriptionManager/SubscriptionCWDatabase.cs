/*
 * Gives access to the LiteDB database at the configured CW storage location, wrapping each piece
 * of work in the base class's collection or lock helpers. The operation and store names are turned
 * into a failure description that names the database location.
 */
using System;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using SyncEngine;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.DependencyInjection;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.Persistence;
using Melvitia.LiteDatabase;
using LiteDB;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core.SubscriptionManager
{
  internal sealed class SubscriptionCWDatabase
    : LiteDbDirectConnectionBase, ISubscriptionCWDatabase
  {
    public SubscriptionCWDatabase(ILiteDatabaseFactory  databaseFactory,
                                  ISubscriptionManagerCWStorageOptions options,
                                  IFileSystem           fileSystem,
                                  ILogger               logger)
    : base(databaseFactory, options.DatabaseLocation.Value, fileSystem, logger)
    {
    }

    /// <summary>
    /// The Action is wrapped as a Func with a bool result so that it takes the same path as the
    /// result-returning overload. The collection, with ObjectId automatic ids, is opened inside the
    /// lambda when the helper calls it.
    /// </summary>
    public void RunWithCollection<TDocument>(
      string                    collectionName,
      Action<ILiteCollection<TDocument>> work,
      string                    operationClause,
      string                    storeName)
    {
      RunWithCollection<TDocument, bool>(() => ConnectDb().GetCollection<TDocument>(collectionName, BsonAutoId.ObjectId),
                                         work.ToFunc(),
                                         operationClause,
                                         storeName);
    }

    public TResult RunWithCollection<TDocument, TResult>(string collectionName,
      Func<ILiteCollection<TDocument>, TResult> work,
      string operationClause,
      string storeName)
    {
      // The first argument is a factory lambda, not a name, so this call resolves to the inherited
      // overload rather than back to this method.
      return RunWithCollection(() => ConnectDb().GetCollection<TDocument>(collectionName, BsonAutoId.ObjectId),
                               work,
                               operationClause,
                               storeName);
    }

    public void RunUnderLock(Action<ILiteDatabase> work,
      string                                 operationClause,
      string                                 storeName)
    {
      // For operationClause "load" and storeName "subscriptions", this reads Failed to load
      // subscriptions at '<location>'.
      var failureDescription = $"Failed to {operationClause} {storeName} at '{DatabaseLocation}'";

      LiteDbUtil.RunUnderLockThrowing(
        DbLock,
        () =>
        {
          // Connecting inside the lambda means the connection is obtained while DbLock is held.
          work(ConnectDb());
        },
        failureDescription);
    }
    
    public TResult RunUnderLock<TResult>(Func<ILiteDatabase, TResult> work,
      string                                                     operationClause,
      string                                                     storeName)
    {
      var failureDescription = $"Failed to {operationClause} {storeName} at '{DatabaseLocation}'";

      return LiteDbUtil.RunUnderLockThrowing(DbLock, () => work(ConnectDb()), failureDescription);
    }
  }
}
