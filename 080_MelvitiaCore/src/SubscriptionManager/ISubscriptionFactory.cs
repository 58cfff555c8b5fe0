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
        IJobValueId? jobValueId = null,
        DateTime? lastAccess = null,
        SubscriptionFlags flags = SubscriptionFlags.None,
        string? syncToken = null,
        string? storeKey = null);
}
