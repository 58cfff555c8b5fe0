/*
 * A job entry for queued work that adds one fixed flag, Blocked, set at construction along with
 * the base job's values.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    internal sealed class QueuedDisplayJob : DisplayJob
    {
        public bool Blocked { get; }

        public QueuedDisplayJob(Guid uniqueId, string title, string description, ICommand learnMoreCommand, BitmapSource icon, bool blocked)
            : base(uniqueId, title, description, learnMoreCommand, icon)
        {
            Blocked = blocked;
        }
    }
}
