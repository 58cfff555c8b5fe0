/*
 * Returns the log files directory straight from tray configuration on every call; nothing is
 * cached.
 */
using Autodesk.Extensions;
using Melvitia.Core;

namespace Melvitia.Applications.Tray.Implementations
{
    internal class LogPathProvider : ILogPathProvider
    {
        private readonly ITrayConfigurationSettings _trayConfigurationSettings;

        public LogPathProvider(ITrayConfigurationSettings trayConfigurationSettings)
        {
            // A null settings object is rejected here rather than on the first GetLogPath call.
            Check.IsNotNull(trayConfigurationSettings, nameof(trayConfigurationSettings));
            _trayConfigurationSettings = trayConfigurationSettings;
        }

        public string GetLogPath() => _trayConfigurationSettings.LogFilesDirectory;
    }
}
