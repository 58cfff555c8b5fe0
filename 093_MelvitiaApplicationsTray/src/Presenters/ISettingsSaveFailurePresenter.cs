/*
 * Shows a dialog telling the user that settings could not be saved.
 */
namespace Melvitia.Applications.Tray.Presenters
{
    internal interface ISettingsSaveFailurePresenter
    {
        void ShowSettingsSaveFailedDialog();
    }
}
