using System;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISyncStoreSettings
{
    TimeSpan GetSyncSubscriptionCompactionInterval();
}
