/*
 * While alive, logs every shell notification that ChangeNotifier sends as a test entry named after
 * the event, with the ID list encoded as Base64. It subscribes to the static event in the
 * constructor and must be disposed to unsubscribe; otherwise the static event keeps it reachable
 * and still logging.
 */
using System;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;
using ShellChangeNotifyEvent = Melvitia.Common.Utilities.ShellChangeNotifyEvent;

namespace Melvitia.Server.Core.Service.ShellIntegration
{
    /// <summary>
    /// Used to for unit test of core service
    /// </summary>
    internal sealed class ShellChangeNotifierWatcher : LogForTestBase, IDisposable
    {
        public ShellChangeNotifierWatcher(IInteractive interactive)
            : base(interactive)
        {
#pragma warning disable CC0022
            ChangeNotifier.SHChangeNotifyEvent += OnSHChangeNotifyEvent;
#pragma warning restore CC0022
        }

        private void OnSHChangeNotifyEvent(ShellChangeNotifyEvent eventId, byte[] pidlAsByteArray)
        {
            // An UpdateDir event, for example, is logged under the action
            // "ShellChangeNotifyEvent.UpdateDir".
            var action = "ShellChangeNotifyEvent." + eventId.ToString();
            var message = Convert.ToBase64String(pidlAsByteArray);
            LogForTest(action, message);
        }

        public void Dispose()
        {
#pragma warning disable CC0022
            ChangeNotifier.SHChangeNotifyEvent -= OnSHChangeNotifyEvent;
#pragma warning restore CC0022
        }
    }
}
