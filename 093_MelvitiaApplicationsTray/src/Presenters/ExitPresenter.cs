/*
 * Handles the exit command by asking the shutdown manager for a shutdown marked as manual and
 * informational, with no exception and "ExitCmd" as its source.
 */
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Server.Core.Messaging;

namespace Melvitia.Applications.Tray.Presenters
{
    internal class ExitPresenter : IExitPresenter
    {
        private readonly IShutdownManager _shutdownManager;

        public ExitPresenter(IShutdownManager shutdownManager)
        {
            _shutdownManager = shutdownManager;
        }

        public void ShowAndExecute()
        {
            _shutdownManager.Shutdown(TrayNotifier.PostType.Information, null, @"ExitCmd", true);
        }
    }
}
