/*
 * Supplies the polling settings of the scheduler from feature flags, and falls back to fixed
 * defaults when a flag has no value. The activity threshold flag is read as minutes and the three
 * interval flags as seconds. The defaults are 24 hours, 5 minutes, 30 seconds and 12 minutes, plus
 * a limit of 40 high-priority folders. Each getter reads its flag again on every call, so a
 * changed flag applies to the next decision.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using System;

namespace Melvitia.Core.SyncScheduler
{
    class SyncSchedulerSettings : ISyncSchedulerSettings
    {
        private readonly IFeatureFlags _featureFlags;
        /// <summary>
        /// 24 × 60 minutes is one day.
        /// </summary>
        private readonly TimeSpan _projectActivityPriorityThresholdMinutesDefault = TimeSpan.FromMinutes(24 * 60);
        private readonly TimeSpan _nonPriorityPollingIntervalDefault = TimeSpan.FromMinutes(5);
        private readonly TimeSpan _highPriorityPollingIntervalDefault = TimeSpan.FromSeconds(30);
        private readonly TimeSpan _idlePollingIntervalDefault = TimeSpan.FromMinutes(12);
        private const int DefaultMaxNumHighPriority = 40;


        public SyncSchedulerSettings(IFeatureFlags featureFlags)
        {
            Check.IsNotNull(featureFlags, nameof(featureFlags));
            _featureFlags = featureFlags;
        }

        public TimeSpan GetProjectActivityPriorityThreshold()
        {
            if (!_featureFlags.SyncApiProjectActivityPriorityThresholdMinutes.HasValue)
            {
                return _projectActivityPriorityThresholdMinutesDefault;
            }
            // The flag is read as minutes, so a value of 120 gives a two-hour activity window.
            return TimeSpan.FromMinutes(_featureFlags.SyncApiProjectActivityPriorityThresholdMinutes.Value);
        }

        public TimeSpan GetNonPriorityPollingInterval()
        {
            if (!_featureFlags.SyncApiNonPriorityPollingInterval.HasValue)
            {
                return _nonPriorityPollingIntervalDefault;
            }
            // The flag is read as seconds, so a value of 300 gives the same 5 minutes as the
            // default.
            return TimeSpan.FromSeconds(_featureFlags.SyncApiNonPriorityPollingInterval.Value);
        }

        public TimeSpan GetHighPriorityPollingInterval()
        {
            if (!_featureFlags.SyncApiHighPriorityPollingInterval.HasValue)
            {
                return _highPriorityPollingIntervalDefault;
            }
            // The flag is read as seconds, so a value of 30 gives the default.
            return TimeSpan.FromSeconds(_featureFlags.SyncApiHighPriorityPollingInterval.Value);
        }

        public TimeSpan GetIdlePollingInterval()
        {
            if(!_featureFlags.SyncApiIdlePollingInterval.HasValue)
            {
                return _idlePollingIntervalDefault;
            }
            // The flag is read as seconds, so a value of 720 gives the 12-minute default.
            return TimeSpan.FromSeconds(_featureFlags.SyncApiIdlePollingInterval.Value);
        }

        public int GetMaxNumHighPriority()
        {
            // Comparing a null value with `< 1` is false, so the `HasValue` test covers a missing
            // flag. A flag of 0 or -3 falls back to 40, so the scheduler's index never goes below
            // zero.
            if (!_featureFlags.SyncApiPollingMaxHighPriority.HasValue || _featureFlags.SyncApiPollingMaxHighPriority < 1)
                return DefaultMaxNumHighPriority;
            return _featureFlags.SyncApiPollingMaxHighPriority.Value;
        }

        /// <summary>
        /// These internal accessors return the defaults regardless of the flags.
        /// </summary>
        internal TimeSpan ProjectActivityPriorityThresholdDefault => _projectActivityPriorityThresholdMinutesDefault;
        internal TimeSpan NonPriorityPollingIntervalDefault => _nonPriorityPollingIntervalDefault;
        internal TimeSpan HighPriorityPollingIntervalDefault => _highPriorityPollingIntervalDefault;
        internal static int MaxNumHighPriorityDefault => DefaultMaxNumHighPriority;
    }
}
