// Stand-in for the framework's add-in host program AddInProcess.exe: it serves the System.AddIn stand-in's add-in
// activator over .NET remoting (TCP on 127.0.0.1), tells its starter that it runs and where ("ready <address>"), then
// keeps running until its starter closes its standard input (or ends it).
using System;
using System.AddIn.Hosting;
using System.Runtime.Remoting;

namespace AddInProcess
{
    internal static class Program
    {
        private static int Main()
        {
            var address = RemotingChannel.Open(nameof(AddInActivator));
            RemotingServices.Marshal(new AddInActivator(), nameof(AddInActivator));
            Console.Out.WriteLine("ready " + address);
            Console.Out.Flush();
            Console.In.ReadToEnd();
            return 0;
        }
    }
}
