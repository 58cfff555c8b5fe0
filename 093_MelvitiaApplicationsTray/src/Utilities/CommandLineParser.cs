/*
 * Reads the process command line once, at construction, and records whether any argument equals
 * "-Automate", ignoring case.
 */
using System;
using System.Linq;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// Encapsulates parsing the provided command line options
    /// </summary>
    internal sealed class CommandLineParser : ICommandLineParser
    {
        public CommandLineParser()
        {
            string[] args = Environment.GetCommandLineArgs().ToArray();
            IsRunningAutomations = args.Contains("-Automate", StringComparer.OrdinalIgnoreCase);
        }

        /// <inheritdoc/>
        public bool IsRunningAutomations { get; }
    }
}
