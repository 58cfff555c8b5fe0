using Melvitia.Common.Utilities.Controls;
using Melvitia.Common.Utilities.Controls.TrayTooltipWindow;
using Melvitia.Common.Utilities.Interfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// Passes notifications to the tray icon, which the runtime makes when the program runs; until
    /// then (and after it is gone) nothing is shown.
    /// </summary>
    internal sealed class TrayNotification : ITrayNotification
    {
        internal static ITrayNotification? Current { get; set; }

        public void ShowBalloon(int timeout, string title, string message, ToolTipIcon icon)
            => Current?.ShowBalloon(timeout, title, message, icon);

        public TrayTooltipWindowDisposableMessage ShowMessage(string message)
            => Current?.ShowMessage(message)!;
    }
}
