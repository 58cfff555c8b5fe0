/*
 * Starts and stops polling of the login state.
 */
namespace Melvitia.Applications.Tray.SingleSignOn
{
    internal interface ILoginStatePoller
    {
        void StartPolling();

        void StopPolling();
    }
}
