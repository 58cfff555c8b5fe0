/*
 * Connecting-projects view, plus a pending-work flag that can be set and cleared.
 */
namespace Melvitia.Applications.Tray.Presenters
{
    internal interface IConnectingProjectsPresenter
    {
        void SetPendingWork();
        void ClearPendingWork();
        void Show();
    }
}
