// Stand-in part of System.AddIn: the .NET remoting channel (TCP on 127.0.0.1, any free port) that carries contracts
// between the host and its add-in processes, both ways (a host object handed to an add-in is called back through it).
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;

namespace System.AddIn.Hosting
{
    internal static class RemotingChannel
    {
        private static readonly Lazy<TcpChannel> Channel = new Lazy<TcpChannel>(() =>
        {
            var properties = new Hashtable { ["port"] = 0, ["bindTo"] = "127.0.0.1", ["machineName"] = "127.0.0.1" };
            var channel = new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
            ChannelServices.RegisterChannel(channel, false);
            return channel;
        });

        /// <summary>Registers the channel in this process once; the address an object published under the name is reached at.</summary>
        public static string Open(string objectName) => Channel.Value.GetUrlsForUri(objectName)[0];
    }
}
