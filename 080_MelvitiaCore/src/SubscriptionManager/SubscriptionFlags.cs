using System;

namespace Melvitia.Core.SubscriptionManager;

/// <summary>Facts about a subscription's folder that change how it is synced.</summary>
[Flags]
public enum SubscriptionFlags
{
    None = 0,
    HasLongPaths = 1 << 0
}
