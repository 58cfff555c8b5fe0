/*
 * Gives the activity display access to its IJobContextMenuManager.
 */
using Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay.JobContextMenu;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    internal interface IActivityDisplayViewModel
    {
        IJobContextMenuManager JobContextMenuManager { get; }
    }
}
