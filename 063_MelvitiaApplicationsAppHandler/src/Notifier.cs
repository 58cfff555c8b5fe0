using System.Drawing;
using System.Windows.Forms;

namespace Melvitia.Applications.AppHandler
{
    internal static class Notifier
    {
        internal static void DisplayBubble(string message)
        {
            // Each call makes a new visible tray icon, which disposes itself only once the balloon
            // is closed or clicked.
            var box = new NotifyIcon()
            {
                Visible = true,
                Icon = SystemIcons.Warning,
                BalloonTipText = message
            };
            box.BalloonTipClosed += (sender, args) =>
            {
                var notifyBox = sender as NotifyIcon;
                if (notifyBox != null)
                    notifyBox.Dispose();
            };
            box.BalloonTipClicked += (sender, args) =>
            {
                var notifyBox = sender as NotifyIcon;
                if (notifyBox != null)
                    notifyBox.Dispose();
            };

            // Windows clamps the timeout to its own minimum, so the 5 ms value does not make the
            // balloon vanish at once.
            box.ShowBalloonTip(5);
        }
    }
}
