namespace Melvitia.Common.Utilities.Net;

public enum ConnectivityState
{
    Unknown,
    // The connectivity manager sets Online and Offline; its readers check Connected and Disconnected too: one value each.
    Online,
    Connected = Online,
    Offline,
    Disconnected = Offline,
}
