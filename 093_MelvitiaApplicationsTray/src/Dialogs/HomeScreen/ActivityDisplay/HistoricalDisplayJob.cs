/*
 * A job entry for past activity; it adds no state or behavior to the base and forwards every
 * constructor argument unchanged.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    internal sealed class HistoricalDisplayJob : DisplayJob
    {
        public HistoricalDisplayJob(Guid uniqueId, string title, string description, ICommand learnMoreCommand, BitmapSource icon)
            : base(uniqueId, title, description, learnMoreCommand, icon)
        {
        }
    }
}
