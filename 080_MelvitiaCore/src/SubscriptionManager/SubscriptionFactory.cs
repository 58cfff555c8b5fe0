/*
 * Creates Subscription instances from the given values, passing them straight to the constructor,
 * which validates the drive type and the folder chain.
 */
#nullable enable

using System;
using System.Collections.Generic;
using Melvitia.Core.JobProcessor;

namespace Melvitia.Core.SubscriptionManager
{
  internal sealed class SubscriptionFactory : ISubscriptionFactory
  {
    /// <summary>
    /// storeKey defaults to null, in which case Subscription uses the last folder's unique id
    /// value; ToSubscription in SubscriptionDbModel and CreateInitialSubscription both leave it
    /// unset.
    /// </summary>
    public ISubscription CreateSubscription(
      string                                driveType,
      IReadOnlyCollection<ISubscriptionFolder>   folders,
      SubscriptionState                     state,
      IJobValueId                           jobValueId,
      DateTime?                             lastAccess,
      SubscriptionFlags                     flags,
      string?                               syncToken,
      string?                               storeKey = null)
    {
      return new Subscription(driveType,
                              folders,
                              state,
                              jobValueId,
                              lastAccess,
                              flags,
                              syncToken,
                              storeKey);
    }
  }
}
