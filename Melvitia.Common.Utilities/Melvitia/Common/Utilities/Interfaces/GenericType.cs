namespace Melvitia.Common.Utilities.Interfaces;

public enum GenericType
{
    Info,
    Information,
    Success,
    Warning,
    Error,
    Hidden,
    ServerEvent,
    CountData
}
