using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading.Tasks;
using Autodesk.Common.Windows.ServiceModel;
using Xunit;

namespace Autodesk.Common.Tests;

public class WcfServiceHostTests
{
    [ServiceContract]
    public interface IEcho
    {
        [OperationContract]
        string Echo(string text);
    }

    public class EchoService : IEcho
    {
        public string Echo(string text) => "echo " + text;
    }

    [Fact]
    public async Task HostServesTheObjectOverTcpUntilStopped()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var details = new NetTcpServiceBindingDetails("://127.0.0.1/Tests/Echo", new TcpEndpointPorts(port), "urn:tests");
        var host = new CommonServices(details).CreateHost<IEcho>(new EchoService(), null, true, true);

        await host.StartAsync();
        var factory = new ChannelFactory<IEcho>(details.CreateBinding(), new EndpointAddress(details.EndpointAddress));
        var reply = factory.CreateChannel().Echo("hi");
        factory.Abort();
        await host.StopAsync();

        Assert.Equal($"net.tcp://127.0.0.1:{port}/Tests/Echo", details.EndpointAddress.ToString());
        Assert.Equal("echo hi", reply);
        Assert.Equal(CommunicationState.Closed, host.State);
    }
}
