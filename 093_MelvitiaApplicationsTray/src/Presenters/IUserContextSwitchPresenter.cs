/*
 * User context switch window; Show returns a nullable bool, like a WPF dialog result.
 */
namespace Melvitia.Applications.Tray.Presenters
{
    internal interface IUserContextSwitchPresenter
    {
        bool? Show();
        void Close();
    }
}
