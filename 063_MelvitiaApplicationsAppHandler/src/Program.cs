using System;
using System.IO;
using System.Reflection;
using Melvitia.Applications.AppHandler.Common;

namespace Melvitia.Applications.AppHandler
{
    /// <summary>
    /// The link handler's start: registers, unregisters or verifies itself as the handler of cdx links, or hands
    /// the link it is given to the running program.
    /// </summary>
    internal static class Program
    {
        private const string Protocol = "cdx";

        private const string HelpText = "Usage: Melvitia.Applications.AppHandler.exe /reg [user] | /unreg [user] | /verify [user] | <cdx link>";

        [STAThread]
        private static void Main(string[] args)
        {
            AppHandlerBase.MainEntry(args, a => AppHandlerBase.RunBase(a, HelpText, new FileInfo(Assembly.GetEntryAssembly().Location),
                Register, currentUser => AppHandlerRegistry.DeleteClassesSubKeyTree(currentUser, Protocol), Verify, Execute));
        }

        private static void Register(FileInfo executable, bool currentUser)
        {
            using (var protocol = AppHandlerRegistry.Root(currentUser).CreateSubKey(@"Software\Classes\" + Protocol))
            {
                protocol.SetValue("", "URL:" + Protocol);
                protocol.SetValue("URL Protocol", "");
                AppHandlerRegistry.WriteShellOpenCommand(protocol, executable.FullName);
            }
        }

        private static void Execute(string link)
        {
            try
            {
                ProtocolCommandRunner.Execute(link);
            }
            catch (InvalidOperationException ex)
            {
                // The running program is reached over WCF named pipes; a runtime without their channels can't hand it on.
                Console.Error.WriteLine("Handing the link to the running program is unavailable: " + ex.Message);
                Environment.ExitCode = 1;
            }
        }

        private static bool Verify(FileInfo executable, bool currentUser)
        {
            using (var classes = AppHandlerRegistry.OpenClasses(currentUser, false))
            using (var protocol = classes?.OpenSubKey(Protocol))
            {
                return protocol != null && AppHandlerRegistry.VerifyShellOpenCommand(protocol, executable.FullName);
            }
        }
    }
}
