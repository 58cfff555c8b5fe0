namespace Melvitia.Common.Contracts.Currency;

public enum ConnectivityState
{
    Unknown,
    Online,
    Offline,
    Connected,
    Disconnected,
}
