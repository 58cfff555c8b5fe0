/*
 * Project selection window; Show flags user-initiated opens and, defaulting to false, a changed
 * user.
 */
namespace Melvitia.Applications.Tray.Presenters
{
    internal interface IProjectSelectionPresenter
    {
        void Show(bool userInitiated, bool hasUserChanged = false);
        void Close();
    }
}
