/*
 * Describes the lock state of one item and converts it to the add-in framework's lock status.
 * State maps to Unknown when no case matches, but CanLock and CanUnlock go through a stricter
 * helper that throws on unlisted values. An attached Exception is sent only as key/value
 * properties.
 */
using System;
using System.Collections.Generic;
using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    public class LockStatus
    {
        public LockStatus(string itemId, LockState state, string lockOwner, DateTime lockTime, FeatureAvailability canLock, FeatureAvailability canUnlock)
        {
            ItemId = itemId;
            State = state;
            LockOwner = lockOwner;
            LockTime = lockTime;
            CanLock = canLock;
            CanUnlock = canUnlock;
        }

        public string ItemId { get; set; }

        public LockState State { get; set; }

        public string LockOwner { get; set; }

        public DateTime LockTime { get; set; }

        public FeatureAvailability CanLock { get; set; }

        public FeatureAvailability CanUnlock { get; set; }

        /// <summary>
        /// Not set by the constructor; callers assign it afterwards, and it reaches the framework
        /// only as properties.
        /// </summary>
        public Exception Exception { get; set; }

        internal ProviderViews.LockStatus ToProviderViews()
        {
            // The default branch also yields Unknown, so any LockState without its own case is
            // reported as Unknown.
            var lockState = ProviderViews.LockState.Unknown;
            switch (State)
            {
                case LockState.LockedByMe:
                    lockState = ProviderViews.LockState.LockedByMe;
                    break;

                case LockState.LockedByOther:
                    lockState = ProviderViews.LockState.LockedByOther;
                    break;

                case LockState.LockingNotSupported:
                    lockState = ProviderViews.LockState.LockingNotSupported;
                    break;

                case LockState.NotLocked:
                    lockState = ProviderViews.LockState.NotLocked;
                    break;

                default:
                    lockState = ProviderViews.LockState.Unknown;
                    break;
            }

            // The list is created even without an exception, so the framework receives an empty
            // property set rather than none.
            var properties = new List<KeyValuePair<string, string>>();
            if (Exception != null)
            {
                // Exception details are flattened into string key/value pairs, because the
                // framework status carries no exception object.
                CoreServices.Logger.AddExceptionProperties(properties, Exception);
            }

            return new ProviderViews.LockStatus(ItemId, lockState, LockOwner, LockTime,
                ToProviderViews(CanLock),
                ToProviderViews(CanUnlock),
                properties?.ToProviderViews());
        }

        /// <summary>
        /// Unlike the state mapping, an unlisted availability value throws
        /// ArgumentOutOfRangeException, which makes LockStatus.ToProviderViews throw too.
        /// </summary>
        private static ProviderViews.FeatureAvailability ToProviderViews(FeatureAvailability availability)
        {
            switch (availability)
            {
                case FeatureAvailability.Disabled:
                    return ProviderViews.FeatureAvailability.Disabled;

                case FeatureAvailability.Enabled:
                    return ProviderViews.FeatureAvailability.Enabled;

                case FeatureAvailability.Hidden:
                    return ProviderViews.FeatureAvailability.Hidden;

                default:
                    throw new ArgumentOutOfRangeException(nameof(availability));
            }
        }
    }
}
