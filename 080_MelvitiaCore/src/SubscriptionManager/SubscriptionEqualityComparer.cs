/*
 * Treats two subscriptions as equal when their UniqueId values are equal, whatever their state,
 * folders or other fields; two nulls are equal, and a null never equals a non-null.
 */
#nullable enable

using System;
using System.Collections.Generic;
using Autodesk.Extensions;

namespace Melvitia.Core.SubscriptionManager
{
  internal sealed class SubscriptionEqualityComparer : IEqualityComparer<ISubscription>
  {
    bool IEqualityComparer<ISubscription>.Equals(ISubscription? x, ISubscription? y) => Equals(x, y);

    public static bool Equals(ISubscription? x, ISubscription? y)
    {
      if (ReferenceEquals(x, null)
          && ReferenceEquals(y, null))
      {
        return true;
      }

      if (ReferenceEquals(x, null)
          || ReferenceEquals(y, null))
      {
        return false;
      }

      return x.UniqueId == y.UniqueId;
    }

    /// <summary>
    /// Hashing only UniqueId keeps this consistent with Equals; a null subscription fails the
    /// Check.
    /// </summary>
    public int GetHashCode(ISubscription subscription)
    {
      Check.IsNotNull(subscription, nameof(subscription));

      return subscription.UniqueId.GetHashCode();
    }
  }
}
