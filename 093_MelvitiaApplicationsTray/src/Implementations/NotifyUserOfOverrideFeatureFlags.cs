/*
 * At construction, shows one desktop notification listing every value-type feature flag that has
 * an override. When there are no overrides, nothing is shown.
 */
using System;
using System.Text;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.FeatureFlags;

namespace Melvitia.Applications.Tray.Implementations
{
    internal sealed class NotifyUserOfOverrideFeatureFlags
    {
        private readonly IOverrideFeatureFlags _overrideFeatureFlags;
        private readonly IDesktopNotificationService _notifier;

        public NotifyUserOfOverrideFeatureFlags(IOverrideFeatureFlags overrideFeatureFlags, IDesktopNotificationService notifier)
        {
            _overrideFeatureFlags = overrideFeatureFlags ?? throw new ArgumentNullException(nameof(overrideFeatureFlags));
            _notifier = notifier ?? throw new ArgumentNullException(nameof(notifier));
            NotifyOverriddenFeatureFlags();
        }

        private void NotifyOverriddenFeatureFlags()
        {
            var sb = new StringBuilder();

            // Each entry pairs a flag name (Key) with its overriding value (Value).
            var overridedFlags = FeatureFlagUtils.GetAllValueTypeOverrideFlags(_overrideFeatureFlags);

            // An empty set returns before any notification is built.
            if (overridedFlags.Count == 0)
            {
                return;
            }

            foreach (var flagNameWithValue in overridedFlags)
            {
                // Each override becomes its own "Name: value" line, so the message has one line
                // per flag.
                sb.AppendLine(flagNameWithValue.Key + ": " + flagNameWithValue.Value);
            }

            var message = sb.ToString();

            // The notification title comes from the localized resources; the body is the assembled
            // list.
            DesktopNotificationServiceUtils.ShowNotification(_notifier, Resources.FeatureFlagOverridesNotification, message);
        }
    }
}
