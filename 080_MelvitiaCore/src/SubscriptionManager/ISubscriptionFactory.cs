#nullable enable

using System;
using System.Collections.Generic;
using Melvitia.Core.JobProcessor;

namespace Melvitia.Core.SubscriptionManager;

/// <summary>Builds subscriptions.</summary>
public interface ISubscriptionFactory
{
    ISubscription CreateSubscription(
        string driveType,
        IReadOnlyCollection<ISubscriptionFolder> folders,
        SubscriptionState state,
        IJobValueId jobValueId,
        DateTime? lastAccess,
        SubscriptionFlags flags,
        string? syncToken,
        string? storeKey = null);
}
