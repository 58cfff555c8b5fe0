/*
 * A job entry for running work; it adds nothing to the base, and its constructor can be called
 * only from within the assembly.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    internal sealed class RunningDisplayJob : DisplayJob
    {
        internal RunningDisplayJob(Guid uniqueId, string title, string description, ICommand learnMoreCommand, BitmapSource icon)
            :base(uniqueId, title, description, learnMoreCommand, icon)
        {
        }
    }
}
