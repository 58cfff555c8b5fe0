/*
 * Holds two retry durations, normal and aggressive. The parameterless constructor uses 15 minutes
 * and 1 minute, one argument sets both to the same value, and two arguments set each separately.
 * Values are stored as given, without range checks.
 */
using System;

namespace Melvitia.Core.JobProcessor
{
    public class JobProcessorOptions
    {
        public JobProcessorOptions()
        {
            NormalAutoRetryDuration = TimeSpan.FromMinutes(AutoRetryDurationInMinutes);
            AggressiveAutoRetryDuration = TimeSpan.FromMinutes(AggressiveAutoRetryDurationInMinutes);
        }

        public JobProcessorOptions(TimeSpan commonAutoRetryDuration)
        {
            NormalAutoRetryDuration = commonAutoRetryDuration;
            AggressiveAutoRetryDuration = commonAutoRetryDuration;
        }

        public JobProcessorOptions(TimeSpan normalAutoRetryDuration, TimeSpan aggressiveAutoRetryDuration)
        {
            NormalAutoRetryDuration = normalAutoRetryDuration;
            AggressiveAutoRetryDuration = aggressiveAutoRetryDuration;
        }

        public TimeSpan NormalAutoRetryDuration { get; }

        public TimeSpan AggressiveAutoRetryDuration { get; }

        const int AutoRetryDurationInMinutes = 15;
        const int AggressiveAutoRetryDurationInMinutes = 1;
    }
}
