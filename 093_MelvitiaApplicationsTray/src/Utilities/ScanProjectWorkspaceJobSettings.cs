/*
 * Passes the command-line automation flag to the scan job, reading it from the parser on each
 * access.
 */
using Autodesk.Extensions;
using Melvitia.Core.JobProcessor;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class ScanProjectWorkspaceJobSettings : IScanProjectWorkspaceJobSettings
    {
        private readonly ICommandLineParser _commandLineParser;

        public ScanProjectWorkspaceJobSettings(
            ICommandLineParser commandLineParser)
        {
            // A null parser is rejected here, so the property never reads through null.
            Check.IsNotNull(commandLineParser, nameof(commandLineParser));

            _commandLineParser = commandLineParser;
        }

        public bool IsRunningAutomations => _commandLineParser.IsRunningAutomations;
    }
}
