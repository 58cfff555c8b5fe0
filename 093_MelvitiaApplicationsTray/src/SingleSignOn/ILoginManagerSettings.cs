/*
 * Declares a settings contract that exposes one flag used by login management.
 */
namespace Melvitia.Applications.Tray.SingleSignOn
{

    internal interface ILoginManagerSettings
    {
        bool BypassIdsdkShutdown { get; }
    }
}
