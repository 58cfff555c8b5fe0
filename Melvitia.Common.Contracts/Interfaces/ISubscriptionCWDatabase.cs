using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using LiteDB;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISubscriptionCWDatabase
{
    void RunWithCollection<TDocument>( string collectionName, Action<ILiteCollection<TDocument>> work, string operationClause, string storeName);
}
