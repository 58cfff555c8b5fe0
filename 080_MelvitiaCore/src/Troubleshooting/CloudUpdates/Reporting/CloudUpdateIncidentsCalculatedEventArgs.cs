/*
 * Carries a subscription and its cloud-update incidents from the troubleshooting source to the
 * handlers of CloudUpdateIncidentsComputed.
 */
using System;
using Autodesk.Extensions;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.Troubleshooting.CloudUpdates.Reporting
{
    /// <summary>
    /// Event args for when we know all incidents for the current subscription
    /// </summary>
    internal sealed class CloudUpdateIncidentsCalculatedEventArgs : EventArgs
    {
        public CloudUpdateIncidentsCalculatedEventArgs(
            ISubscription subscription,
            IEnumerable<ICloudUpdatesTroubleshootingIncident> incidents)
        {
            Check.IsNotNull(subscription, nameof(subscription));
            Check.IsNotNull(incidents, nameof(incidents));

            Subscription = subscription;
            // The sequence is stored as given, without being copied or counted, so handlers that
            // enumerate it see whatever the underlying enumerable yields at that moment.
            Incidents = incidents;
        }

        public ISubscription Subscription { get; }

        public IEnumerable<ICloudUpdatesTroubleshootingIncident> Incidents { get; }
    }
}
