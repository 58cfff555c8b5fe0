/*
 * Declares a presenter contract with a single parameterless Show call.
 */
namespace Melvitia.Applications.Tray.Presenters
{
    internal interface IDataExplorerPresenter
    {
        void Show();
    }
}
