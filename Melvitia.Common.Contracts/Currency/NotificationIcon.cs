namespace Melvitia.Common.Contracts.Currency;

public enum NotificationIcon
{
    None,
    Info,
    Warning,
    Warn = Warning,
    Error,
}
