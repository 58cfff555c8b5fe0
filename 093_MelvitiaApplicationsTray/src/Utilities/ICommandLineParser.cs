/*
 * Exposes whether the command line requested automation runs.
 */
namespace Melvitia.Applications.Tray.Utilities
{
    internal interface ICommandLineParser
    {
        bool IsRunningAutomations { get; }
    }
}
