using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>What the host offers to its data source connectors.</summary>
public interface ICoreServices
{
    Autodesk.Common.Logging.ILogger Logger { get; }

    void ShowBalloonNotification(string title, string message, NotificationIcon icon);
}
