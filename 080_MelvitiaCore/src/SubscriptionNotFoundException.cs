using Melvitia.Core.SubscriptionManager;
using System;

namespace Melvitia.Core
{
    /// <summary>
    /// Represents the "SubscriptionNotFoundException" exception which is throwns when a <see cref="ISubscription"/> has not been found.
    /// </summary>
    /// <seealso cref="System.Exception" />
    public sealed class SubscriptionNotFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public SubscriptionNotFoundException(string message) : base(message)
        {

        }
    }
}
