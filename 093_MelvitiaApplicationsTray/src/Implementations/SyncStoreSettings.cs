/*
 * Supplies the sync subscription compaction interval, read from tray configuration on each call.
 */
using System;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Implementations
{
    internal class SyncStoreSettings : ISyncStoreSettings
    {
        private readonly ITrayConfigurationSettings _trayConfigurationSettings;

        public TimeSpan GetSyncSubscriptionCompactionInterval()
        {
            return _trayConfigurationSettings.SyncSubscriptionCompactionInterval;
        }

        public SyncStoreSettings(ITrayConfigurationSettings trayConfigurationSettings)
        {
            // A null settings object fails at construction instead of at the first interval
            // request.
            Check.IsNotNull(trayConfigurationSettings, nameof(trayConfigurationSettings));
            _trayConfigurationSettings = trayConfigurationSettings;
        }
    }
}
