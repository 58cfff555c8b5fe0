/*
 * Returns an ExplorerSelection, taken either from the active explorer window or from any explorer
 * window.
 */
namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
    internal interface IExplorerSelectionProvider
    {
        ExplorerSelection GetActiveExplorerSelection();

        ExplorerSelection GetAnyExplorerSelection();
    }
}
