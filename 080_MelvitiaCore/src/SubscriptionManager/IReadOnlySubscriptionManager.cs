using System;
using System.Collections.Generic;

namespace Melvitia.Core.SubscriptionManager;

/// <summary>What is subscribed, and the events that tell of its changes, without changing anything.</summary>
public interface IReadOnlySubscriptionManager
{
    event EventHandler? SubscriptionInitializationEnded;

    event EventHandler<SubscriptionMarkedForRemovalEventArgs>? SubscriptionMarkedForRemoval;

    event Action<ISubscription>? SubscriptionRemoved;

    int ProjectSubscriptionLimit { get; }

    IReadOnlyCollection<ISubscription> GetAll();
}
