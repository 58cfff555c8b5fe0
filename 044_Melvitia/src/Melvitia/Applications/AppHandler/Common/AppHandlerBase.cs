using System;
using System.IO;

namespace Melvitia.Applications.AppHandler.Common
{
    public static class AppHandlerBase
    {
        /// <summary>
        /// Wraps a console app's main entry point with common initialization logic.
        /// Specifically, ensures CER is initialized and hooked up.
        /// Invokes the provided action, i.e. the real implementation of the main entry point,
        /// and finally performs a ShutDown of CER. 
        /// </summary>
        public static void MainEntry(string[] args, Action<string[]> runAction)
        {
            // CER is set up before the action runs so failures inside it are reported, and the
            // finally block shuts it down even when the action throws.
            CerHelper.InitializeCer();
            try
            {
                runAction(args);
            }
            finally
            {
                CerHelper.OnExit();
            }
        }

        public static void RunBase(string[] args, string helpText, FileInfo executableLocation, Action<FileInfo, bool> registerAction, Action<bool> unregisterAction, Func<FileInfo, bool, bool> verifyAction, Action<string> executeProtocolAction)
        {
            NativeMethods.AttachConsole(NativeMethods.ATTACH_PARENT_PROCESS);
            // Attaching to the parent console lets help text and output reach the terminal that
            // launched this process; the result is ignored, so a launch with no console simply
            // writes nowhere.
            if (args.Length == 0 || string.Equals(args[0], "/?", StringComparison.OrdinalIgnoreCase) || string.Equals(args[0], "/help", StringComparison.OrdinalIgnoreCase))
            {
                Console.WriteLine(helpText);
                return;
            }
            // A second argument "user" targets the current user's registry hive instead of the
            // machine-wide one; any other value or its absence means machine-wide.
            var currentUser = args.Length > 1 && string.Equals(args[1], "user", StringComparison.OrdinalIgnoreCase);
            if (string.Equals(args[0], "/reg", StringComparison.OrdinalIgnoreCase))
            {
                registerAction(executableLocation, currentUser);
            }
            else if (string.Equals(args[0], "/unreg", StringComparison.OrdinalIgnoreCase))
            {
                unregisterAction(currentUser);
            }
            else if (string.Equals(args[0], "/verify", StringComparison.OrdinalIgnoreCase))
            {
                // Exit code 0 means the registration matched, 1 means it did not, so scripts can
                // test the verify result.
                Environment.ExitCode = verifyAction(executableLocation, currentUser) ? 0 : 1;
            }
            else
            {
                // Any first argument that is not a switch is treated as a link to handle.
                executeProtocolAction(args[0]);
            }
        }
    }
}
