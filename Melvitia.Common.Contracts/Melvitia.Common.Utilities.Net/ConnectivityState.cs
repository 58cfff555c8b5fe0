namespace Melvitia.Common.Utilities.Net;

public enum ConnectivityState
{
    Unknown,
    Connected,
    Disconnected,
    Online,
    Offline
}
