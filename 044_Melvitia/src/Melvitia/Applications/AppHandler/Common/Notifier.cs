using System.Windows.Forms;

namespace Melvitia.Applications.AppHandler.Common
{
    internal static class Notifier
    {
        internal static void DisplayBubble(string message)
        {
            var notifyIcon = new NotifyIcon
            {
                Visible = true,
                Icon = System.Drawing.SystemIcons.Warning,
                BalloonTipText = message
            };
            // The icon disposes itself when the balloon closes or is clicked; otherwise the
            // icon stays until the process exits.
            notifyIcon.BalloonTipClosed += (sender, args) =>
            {
                var icon = sender as NotifyIcon;
                icon?.Dispose();
            };
            notifyIcon.BalloonTipClicked += (sender, args) =>
            {
                var icon = sender as NotifyIcon;
                icon?.Dispose();
            };
            // Windows enforces its own minimum and maximum display time, so the value passed here
            // is not the actual duration.
            notifyIcon.ShowBalloonTip(5);
        }
    }
}
