using Melvitia.Applications.Tray.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay.JobContextMenu
{
    /// <summary>
    /// The context menu of one job row.
    /// </summary>
    internal interface IJobContextMenuBuilder : IContextMenuBuilder
    {
    }
}
