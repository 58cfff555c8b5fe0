/*
 * Forwards the verbose-logging flag from the app settings on each read; constructing it with null
 * settings throws ArgumentNullException.
 */
namespace ResetDesktopConnector
{
    using System;
    using Autodesk.Extensions;

    internal sealed class ConsoleProgramOptions : IConsoleProgramOptions
    {
        private readonly IAppSettings _appSettings;

        public ConsoleProgramOptions(IAppSettings appSettings)
        {
            _appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
        }

        public bool VerboseLogging => _appSettings.VerboseLogging;
    }
}
