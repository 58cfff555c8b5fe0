/*
 * Opens the reference explorer; takes no arguments and returns nothing.
 */
namespace Melvitia.Applications.Tray.Presenters
{
    internal interface IReferenceExplorerPresenter
    {
        void Show();
    }
}
