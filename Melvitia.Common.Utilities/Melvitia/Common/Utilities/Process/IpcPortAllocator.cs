using System.Net;
using System.Net.Sockets;

namespace Melvitia.Common.Utilities.Process;

/// <summary>Finds a free TCP port on the loopback address for a local (inter-process) server.</summary>
public static class IpcPortAllocator
{
    /// <summary>A port that was free on 127.0.0.1 when asked (the system picks it; the listener is closed again).</summary>
    public static int AllocatePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }
        finally
        {
            listener.Stop();
        }
    }
}
