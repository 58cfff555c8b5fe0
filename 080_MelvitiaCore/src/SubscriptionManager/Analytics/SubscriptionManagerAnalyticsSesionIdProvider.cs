/*
 * Creates one GUID when constructed and keeps it as the session id for this instance's lifetime,
 * in hyphenated "D" format.
 */
using System;
using System.Globalization;

namespace Melvitia.Core.SubscriptionManager.Analytics
{
    internal sealed class SubscriptionManagerAnalyticsSesionIdProvider : ISubscriptionManagerAnalyticsSesionIdProvider
    {
        public string SessionId { get; }

        public SubscriptionManagerAnalyticsSesionIdProvider()
        {
            SessionId = Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture);
        }
    }
}
