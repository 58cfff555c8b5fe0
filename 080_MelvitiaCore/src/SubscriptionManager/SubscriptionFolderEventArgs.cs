/*
 * Carries a subscription and a growable list of exceptions to event handlers. Errors passed to the
 * constructor and errors added later through AddError all go into the one list that Errors
 * exposes.
 */
namespace Melvitia.Core.SubscriptionManager
{
    using System;
    using System.Collections.Generic;

    public class SubscriptionFolderEventArgs : EventArgs
    {
        /// <summary>
        /// Chains to the collection constructor with an empty array, so these args start with no
        /// errors.
        /// </summary>
        public SubscriptionFolderEventArgs(ISubscription subscription) : this(subscription, new Exception[0])
        {
        }

        private readonly List<Exception> _errors = new List<Exception>();

        public SubscriptionFolderEventArgs(ISubscription subscription, Exception error)
        {
            this.Subscription = subscription;
            _errors.Add(error);
        }

        public SubscriptionFolderEventArgs(ISubscription subscription, IEnumerable<Exception> errors)
        {
            this.Subscription = subscription;
            _errors.AddRange(errors);
        }

        public ISubscription Subscription { get; private set; }

        public IEnumerable<Exception> Errors { get => _errors; }

        public void AddError(Exception ex)
        {
            this._errors.Add(ex);
        }
    }
}
