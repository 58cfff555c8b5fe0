/*
 * Tells whether a read-only subscription manager has any subscription: the argument is checked
 * first, then GetAll is tested for at least one entry.
 */
namespace Melvitia.Core.SubscriptionManager
{
    using System.Linq;

    using Autodesk.Extensions;

    public static class SubscriptionManagerExtensionMethods
    {
        public static bool HasSubscriptions(this IReadOnlySubscriptionManager subscriptionManager)
        {
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));
            return subscriptionManager.GetAll().Any();
        }
    }
}
