using System;
using System.ServiceProcess;

namespace FileSystemMonitor.WindowsService
{
    internal static class Program
    {
        /// <summary>
        /// Runs as the Windows service; with -console it runs in the console until Enter is pressed.
        /// </summary>
        private static void Main(string[] args)
        {
            var service = new WindowsService();
            if (args.Length > 0 && string.Equals(args[0], "-console", StringComparison.OrdinalIgnoreCase))
            {
                service.StartService();
                Console.WriteLine("File System Monitor Service running; press Enter to stop.");
                Console.ReadLine();
                service.StopService();
                return;
            }

            ServiceBase.Run(service);
        }
    }
}
