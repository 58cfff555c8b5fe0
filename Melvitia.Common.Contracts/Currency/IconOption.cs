namespace Melvitia.Common.Contracts.Currency;

/// <summary>The icon of a message shown to the user.</summary>
public enum IconOption
{
    Information,
    InformationMessage,
    Question,
    Warning,
    Error,
    Success,
}
