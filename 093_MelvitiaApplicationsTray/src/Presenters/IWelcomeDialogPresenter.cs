/*
 * Welcome dialog presenter; Show returns a bool outcome and Close dismisses it.
 */
namespace Melvitia.Applications.Tray.Presenters
{
    internal interface IWelcomeDialogPresenter
    {
        bool Show();
        void Close();
    }
}
