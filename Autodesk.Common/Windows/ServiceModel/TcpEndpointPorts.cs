using System;

namespace Autodesk.Common.Windows.ServiceModel;

/// <summary>The TCP port a service listens on.</summary>
public class TcpEndpointPorts
{
    /// <exception cref="ArgumentOutOfRangeException">The port isn't in 1..65535.</exception>
    public TcpEndpointPorts(int port)
    {
        if (port < 1 || port > 65535)
            throw new ArgumentOutOfRangeException(nameof(port), port, "A TCP port lies in 1..65535.");
        Port = port;
    }

    public int Port { get; }
}
