namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>The texts of one desktop notification.</summary>
public sealed class DesktopNotificationProperties
{
    public DesktopNotificationProperties(string title, string message, string? attribution = null)
    {
        Title = title;
        Message = message;
        Attribution = attribution;
    }

    public string Title { get; }

    public string Message { get; }

    public string? Attribution { get; }
}
