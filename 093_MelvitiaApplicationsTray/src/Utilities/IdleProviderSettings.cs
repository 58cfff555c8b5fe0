/*
 * Supplies idle-detection settings by reading two other sources on every access. The threshold
 * comes from the tray configuration's file sync API idle timeout. Idle handling is off whenever
 * the command line reports that automations are running. Nothing is cached, so later changes in
 * either source are seen.
 */
using System;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.Hardware;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class IdleProviderSettings : IIdleProviderSettings
    {
        private readonly ITrayConfigurationSettings _trayConfigurationSettings;
        private readonly ICommandLineParser _commandLine;

        public IdleProviderSettings(ITrayConfigurationSettings trayConfigurationSettings, ICommandLineParser commandLine)
        {
            Check.IsNotNull(trayConfigurationSettings, nameof(trayConfigurationSettings));
            Check.IsNotNull(commandLine, nameof(commandLine));

            _trayConfigurationSettings = trayConfigurationSettings;
            _commandLine = commandLine;
        }

        public TimeSpan IdleTimeThreshold => _trayConfigurationSettings.FileSyncApiIdleTimeout;

        public bool IdleEnabled => !_commandLine.IsRunningAutomations;
    }
}
