/*
 * Runs one cdx URI end to end. It rejects malformed URIs with a balloon, asks the tray for its
 * state, and then forwards the URI, reports that the tray isn't running, or reports a required
 * update.
 */
using System.Globalization;
using System.Windows.Forms;

using Melvitia.Applications.AppHandler.Common.Properties;
using Autodesk.Common.Windows.Win32;

namespace Melvitia.Applications.AppHandler.Common
{
    public static class ProtocolCommandRunner
    {
        public static void Execute(string cdxUri)
        {
            if (!CdxProtocolHandler.IsValidUri(cdxUri))
            {
                Notifier.DisplayBubble(string.Format(CultureInfo.CurrentCulture, Resources.InvalidURIError, Melvitia.Branding.Properties.Resources.ProductName));
                return;
            }

            var trayStatus = CdxProtocolHandler.GetTrayStatus();
            if (trayStatus == TrayState.CanHandleRequests)
            {
                // StealFocus returns only after its form closes itself on activation, so the
                // protocol call happens after this process has briefly held the foreground.
                StealFocus();
                CdxProtocolHandler.ExecuteProtocol(cdxUri);
            }
            else if (trayStatus == TrayState.NotRunning)
            {
                StealFocus();
                Notifier.DisplayBubble(string.Format(CultureInfo.CurrentCulture, Resources.CDXNotRunningMessage, Melvitia.Branding.Properties.Resources.ProductName));
            }
            else if (trayStatus == TrayState.RequiresUpdate)
            {
                // There is no focus step here, so the balloon is the only visible result.
                Notifier.DisplayBubble(string.Format(CultureInfo.CurrentCulture, Resources.CDXForcedUpdate, Melvitia.Branding.Properties.Resources.ProductName));
            }
        }

        private static void StealFocus()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Runs a message loop until the form closes; the form moves itself off screen and
            // closes when activated.
            Application.Run(new CDXAppHandlerForm());
        }
    }
}
