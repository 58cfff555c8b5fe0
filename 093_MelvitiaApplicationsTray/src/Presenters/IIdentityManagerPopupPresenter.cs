/*
 * Identity manager popups: an initialization-failure message, and an initializing dialog given a
 * tryComplete callback that returns continue or exit.
 */
using Melvitia.Applications.Tray.SingleSignOn;

namespace Melvitia.Applications.Tray.Presenters
{
    internal interface IIdentityManagerPopupPresenter
    {
        void ShowInitializationFailedMessage();
        ManagedWebServiceInitializationResult ShowIdentityManagerInitializingDialog(System.Func<bool> tryComplete);
    }
}
