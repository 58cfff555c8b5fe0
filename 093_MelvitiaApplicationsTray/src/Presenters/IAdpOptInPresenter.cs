/*
 * Shows the opt-in dialog; nothing is returned to the caller.
 */
namespace Melvitia.Applications.Tray.Presenters
{
    internal interface IAdpOptInPresenter
    {
        void DisplayOptInDialog();
    }
}
