using Autodesk.Common.DependencyInjection;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
    /// <summary>
    /// Provides the currently selected items and folder path of the active Windows Explorer window.
    /// </summary>
    internal interface IExplorerSelectionProvider : IDependency
    {
        /// <summary>
        /// Returns the folder path and selected items of the active explorer window,
        /// or null if no explorer window is active or nothing is selected.
        /// </summary>
        ExplorerSelection GetActiveExplorerSelection();

        /// <summary>
        /// Returns the folder path and selected items of any 
        /// open Explorer window with a selection. This may be a different Explorer instance
        /// than the one currently active. Useful when the caller wants to detect deselection:
        /// if the active Explorer window has nothing selected, this can still return the
        /// folder path and selected items of another open window.
        /// Returns null if no Explorer window with a selection exists.
        /// </summary>
        ExplorerSelection GetAnyExplorerSelection();
    }
}
