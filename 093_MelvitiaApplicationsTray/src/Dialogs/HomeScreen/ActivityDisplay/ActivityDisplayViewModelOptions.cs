using System;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    /// <summary>
    /// Timing settings for the activity display. The parameterless constructor keeps entries for 24
    /// hours and cleans up every hour.
    /// </summary>
    internal class ActivityDisplayViewModelOptions
    {
        public ActivityDisplayViewModelOptions()
            : this(TimeSpan.FromHours(24))
        {
        }
        /// <summary>
        /// Only the display duration is overridden here. The cleanup period stays at one hour.
        /// </summary>
        public ActivityDisplayViewModelOptions(TimeSpan displayDuration) : this(displayDuration, TimeSpan.FromHours(1))
        {
        }

        public ActivityDisplayViewModelOptions(TimeSpan displayDuration, TimeSpan displayCleanupPeriod)
        {
            DisplayDuration = displayDuration;
            DisplayCleanupPeriod = displayCleanupPeriod;
        }

        /// <summary>
        /// The default duration supplied for an auto-removal job
        /// </summary>
        public TimeSpan DisplayDuration { get; }

        /// <summary>
        /// The period between cleanups of the displayed history.
        /// </summary>
        public TimeSpan DisplayCleanupPeriod { get; }
    }
}
