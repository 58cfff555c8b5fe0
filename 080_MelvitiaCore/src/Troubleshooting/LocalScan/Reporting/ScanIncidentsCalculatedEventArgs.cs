using System;
using System.Collections.Generic;
using Autodesk.Extensions;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.Troubleshooting.LocalScan.Reporting
{
    /// <summary>
    /// An <see cref="EventArgs"/> that specifies which incidents where found during a computation.
    /// </summary>
    internal sealed class ScanIncidentsCalculatedEventArgs: EventArgs
    {
        /// <summary>
        /// Consructs an instance of the <see cref="ScanIncidentsCalculatedEventArgs"/> class.
        /// </summary>
        public ScanIncidentsCalculatedEventArgs(ISubscription subscription, IEnumerable<IScanTroubleshootingIncident> incidents)
        {
            // Neither value may be null. Incidents is stored as given and may be lazy.
            Check.IsNotNull(subscription, nameof(subscription));
            Check.IsNotNull(incidents, nameof(incidents));
            this.Subscription = subscription;
            this.Incidents = incidents;
        }

        /// <summary>
        /// Gets the subscription with the associated incidents.
        /// </summary>
        public ISubscription Subscription { get; }

        /// <summary>
        /// Gets the incidents that were found.
        /// </summary>
        public IEnumerable<IScanTroubleshootingIncident> Incidents { get; }
    }
}
