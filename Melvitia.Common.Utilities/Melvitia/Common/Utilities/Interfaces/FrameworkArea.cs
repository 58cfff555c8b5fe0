namespace Melvitia.Common.Utilities.Interfaces;

/// <summary>
/// The part of the product a usage event comes from, as the source name of <see cref="IAdpLogger"/> events.
/// </summary>
public static class FrameworkArea
{
    public const string Tray = "Tray";
}
