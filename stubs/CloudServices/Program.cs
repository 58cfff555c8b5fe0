// Stand-in for the cloud services: starts the server on 127.0.0.1 until Enter (or for ever without a console).
// Usage: CloudServices.exe [port] [--https] [--page-size N] [--url-lifetime SECONDS]
using System;
using System.Threading;

namespace CloudServices
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 5080;
            bool https = false;
            int? pageSize = null, urlLifetime = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--https": https = true; break;
                    case "--page-size": pageSize = int.Parse(args[++i]); break;
                    case "--url-lifetime": urlLifetime = int.Parse(args[++i]); break;
                    default: port = int.Parse(args[i]); break;
                }
            }

            using var server = new CloudServer(port, https);
            server.MaxPageSize = pageSize ?? server.MaxPageSize;
            server.SignedUrlLifetime = urlLifetime.HasValue ? TimeSpan.FromSeconds(urlLifetime.Value) : server.SignedUrlLifetime;
            server.Start();
            Console.WriteLine($"Cloud services stand-in listening on {server.BaseAddress}");
            Console.WriteLine($"  L2FS {server.BaseAddress}l2fs/  CommonWorkspace {server.BaseAddress}cw/  OSS {server.BaseAddress}oss/  ACC Docs {server.BaseAddress}acc/  Forma {server.BaseAddress}forma/");
            Console.WriteLine($"  DM {server.BaseAddress}dm/  A360 {server.BaseAddress}a360/  WIP DM {server.BaseAddress}wip/  Derivatives {server.BaseAddress}derivatives/  Model derivative {server.BaseAddress}md/  OSS SDK host {server.BaseAddress}");
            if (Console.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }

            return 0;
        }
    }
}
