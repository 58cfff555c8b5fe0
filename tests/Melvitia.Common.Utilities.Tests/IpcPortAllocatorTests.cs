using System.Net;
using System.Net.Sockets;
using Melvitia.Common.Utilities.Process;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class IpcPortAllocatorTests
{
    [Fact]
    public void The_allocated_port_can_be_listened_on_at_the_loopback_address()
    {
        var port = IpcPortAllocator.AllocatePort();

        Assert.InRange(port, 1, 65535);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        listener.Stop();
    }
}
