namespace Melvitia.Common.Contracts.Interfaces;

public enum IconOption
{
    Warning,
    Success,
    Error,
    Question,
}
