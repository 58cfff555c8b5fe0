namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>
/// Builds a desktop toast notification line by line and shows it.
/// </summary>
public interface IToastContentBuilder
{
    IToastContentBuilder AddText(string text);

    IToastContentBuilder AddAttributionText(string text);

    void Show();
}
