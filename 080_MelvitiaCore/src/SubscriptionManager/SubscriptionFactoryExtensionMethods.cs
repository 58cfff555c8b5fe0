/*
 * Copy-with helpers for subscriptions: each builds a new subscription through the factory, copying
 * every value from the existing one except the one being replaced. StoreKey is copied too, so a
 * key that differs from the default survives each change. CreateInitialSubscription instead starts
 * a subscription from only a drive type and a folder chain.
 */
#nullable enable

using System;
using System.Collections.Generic;
using Melvitia.Core.JobProcessor;

namespace Melvitia.Core.SubscriptionManager
{
  public static class SubscriptionFactoryExtensionMethods
  {
    /// <summary>
    /// UniqueId and FolderId come from the last folder, so a chain ending in another folder yields
    /// a subscription that SubscriptionEqualityComparer treats as different. The StoreKey copied
    /// from the old subscription is kept as it was.
    /// </summary>
    public static ISubscription ChangeFolders(this ISubscriptionFactory subscriptionFactory,
      ISubscription subscription,
      IReadOnlyCollection<ISubscriptionFolder>    folders)
    {
      return subscriptionFactory.CreateSubscription(subscription.DriveType,
                                                    folders,
                                       subscription.State,
                                       subscription.JobValueId,
                                       subscription.LastAccess,
                                       subscription.Flags,
                                       subscription.SyncToken,
                                       subscription.StoreKey);
    }

    /// <summary>
    /// A new instance is returned; this method does not change the subscription passed in.
    /// </summary>
    public static ISubscription ChangeState(this ISubscriptionFactory subscriptionFactory,
      ISubscription subscription,
      SubscriptionState                     state)
    {
      return subscriptionFactory.CreateSubscription(subscription.DriveType,
                                                    subscription.Folders,
                                                    state,
                                                    subscription.JobValueId,
                                       subscription.LastAccess,
                                       subscription.Flags,
                                       subscription.SyncToken,
                                       subscription.StoreKey);
    }

    public static ISubscription ChangeJobValueId(this ISubscriptionFactory subscriptionFactory,
      ISubscription subscription,
      JobValueId                      jobValueId)
    {
      return subscriptionFactory.CreateSubscription(subscription.DriveType,
                                                    subscription.Folders,
                                                    subscription.State,
                                                    jobValueId,
                                       subscription.LastAccess,
                                       subscription.Flags,
                                       subscription.SyncToken,
                                       subscription.StoreKey);
    }

    /// <summary>
    /// Passing null clears the last access time, which SubscriptionDbModel then stores as 0.
    /// </summary>
    public static ISubscription ChangeLastAccess(this ISubscriptionFactory subscriptionFactory,
      ISubscription subscription,
      DateTime?                             lastAccess)
    {
      return subscriptionFactory.CreateSubscription(subscription.DriveType,
                                                    subscription.Folders,
                                                    subscription.State,
                                                    subscription.JobValueId,
                                                    lastAccess,
                                       subscription.Flags,
                                       subscription.SyncToken,
                                       subscription.StoreKey);
    }

    /// <summary>
    /// New subscriptions start in SubscriptionState.Initial with no job id, last access, flags or
    /// sync token, and with the default store key. Subscriber uses this for every subscription it
    /// builds on the non-CW path.
    /// </summary>
    public static ISubscription CreateInitialSubscription(
      this ISubscriptionFactory          subscriptionFactory,
      string                                   driveType,
      IReadOnlyCollection<ISubscriptionFolder> folders)
    {
      return subscriptionFactory.CreateSubscription(driveType, folders, SubscriptionState.Initial, null!, null, SubscriptionFlags.None, null);
    }
  }
}
