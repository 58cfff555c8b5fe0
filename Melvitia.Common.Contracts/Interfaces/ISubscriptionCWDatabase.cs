using System;
using Autodesk.Common.Logging;
using LiteDB;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISubscriptionCWDatabase
{
    void RunWithCollection<TDocument>( string collectionName, Action<ILiteCollection<TDocument>> work, string operationClause, string storeName);

    TResult RunWithCollection<TDocument, TResult>(string collectionName, Func<ILiteCollection<TDocument>, TResult> work, string operationClause, string storeName);

    /// <summary>Runs the work on the open database while holding the database lock.</summary>
    void RunUnderLock(Action<ILiteDatabase> work, string operationClause, string storeName);

    TResult RunUnderLock<TResult>(Func<ILiteDatabase, TResult> work, string operationClause, string storeName);
}
