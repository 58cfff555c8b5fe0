using System.Threading.Tasks;

namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// Imports project subscriptions after sign-in; the result reports whether any were imported.
    /// </summary>
    internal interface IProjectSubscriptionImportLauncher
    {
        Task<bool> ImportProjectSubscriptionsAsync();
    }
}
