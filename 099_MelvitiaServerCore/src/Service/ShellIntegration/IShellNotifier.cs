using Melvitia.Server.Core.Providers;

namespace Melvitia.Server.Core.Service.ShellIntegration
{
    internal interface IShellNotifier
    {
        void SendCreateNotification(CoreItem newItem);

        void SendUpdateNotification(CoreItem updatedItem);
    }
}
