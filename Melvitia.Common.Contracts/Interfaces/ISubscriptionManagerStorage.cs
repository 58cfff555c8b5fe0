using System.Collections.Concurrent;
using Autodesk.Common;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using LiteDB;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISubscriptionManagerStorage
{
    bool Any();
}
