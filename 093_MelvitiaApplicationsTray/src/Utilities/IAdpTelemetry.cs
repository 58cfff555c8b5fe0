/*
 * Telemetry service. It reports user opt-in and raises an event carrying logged startup
 * information. It holds settable nullable facts about settings availability, authentication and
 * the last update check result, and logs user config corruption, heartbeats and shutdown.
 */
using System;
using static AdpUtils;
using Melvitia.Applications.Tray.Updates;
using Melvitia.Common.Utilities.Interfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    internal interface IAdpTelemetry
    {
        event Action<AdpUtils.StartupInformation> StartupInformationLogged;
        bool IsUserOptedIn { get; }

        bool? PropertiesSettingsAvailable { get; set; }
        bool? IsAuthenticated { get; set; }
        UpdateCheckResult? LastUpdateCheckResult { get; set; }

        void LogUserConfigCorrupt(string message);
        void LogHeartbeat(string source);
        void LogShutdown(Common.Utilities.Interfaces.GenericType genericType, Exception exception, string source);
        void Shutdown();
    }
}
