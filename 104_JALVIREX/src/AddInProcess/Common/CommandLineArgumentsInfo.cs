using System;
using System.Linq;

namespace JALVIREX.AddInProcess.Common
{
    /// <summary>
    /// The command line the host starts an add-in process with: the host's callback pipe, the pipe
    /// this process serves on, and the name of the activated contract type (options such as
    /// "--loglevel=" may come along and are skipped here).
    /// </summary>
    public sealed class CommandLineArgumentsInfo : IPipeInfo
    {
        private CommandLineArgumentsInfo(string controlPipeName, string serverPipeName, AddInTypeFlags activatedType)
        {
            ControlPipeName = controlPipeName;
            ServerPipeName = serverPipeName;
            ActivatedType = activatedType;
        }

        public string ControlPipeName { get; }

        public string ServerPipeName { get; }

        public AddInTypeFlags ActivatedType { get; }

        public static CommandLineArgumentsInfo Parse(string[] args)
        {
            var positional = Positional(args);
            if (positional.Length < 2)
            {
                throw new ArgumentException("Expected the callback pipe name and the server pipe name on the command line.", nameof(args));
            }
            return new CommandLineArgumentsInfo(positional[0], positional[1], GetActivatedTypeOrDefault(args));
        }

        /// <summary>
        /// The contract type named by the third argument; without one (or with an unknown name),
        /// both types.
        /// </summary>
        public static AddInTypeFlags GetActivatedTypeOrDefault(string[] args)
        {
            var positional = Positional(args);
            if (positional.Length < 3)
            {
                return AddInTypeFlags.All;
            }
            return Enum.TryParse(positional[2], false, out AddInTypeFlags flag) && flag != AddInTypeFlags.None ? flag : AddInTypeFlags.All;
        }

        private static string[] Positional(string[] args)
        {
            return (args ?? Array.Empty<string>()).Where(a => !a.StartsWith("--", StringComparison.Ordinal)).ToArray();
        }
    }
}
