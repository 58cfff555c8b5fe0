using Melvitia.Common.Utilities.Controls;
using Melvitia.Common.Utilities.Controls.TrayTooltipWindow;

namespace Melvitia.Common.Utilities.Interfaces;

/// <summary>What the product shows at its notification-area icon.</summary>
public interface ITrayNotification
{
    void ShowBalloon(int timeout, string title, string message, ToolTipIcon icon);

    /// <summary>Shows the message until the returned object is disposed.</summary>
    TrayTooltipWindowDisposableMessage ShowMessage(string message);
}
