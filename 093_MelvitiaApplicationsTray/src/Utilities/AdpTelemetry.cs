/*
 * Adapts the instance-based telemetry interface onto the static AdpUtils helper. Each construction
 * calls AdpUtils.Initialize with the logger, analytics, initializer, the host's start type as text
 * and a callback into this instance. Every property and method after that only reads, writes or
 * forwards to AdpUtils, so all instances share one set of state. Startup information that AdpUtils
 * reports comes back through the callback and is raised as the StartupInformationLogged event.
 * Shutdown ends the session through AdpUtils.UninitMc3.
 */
namespace Melvitia.Applications.Tray.Utilities
{
    using System;
    using Autodesk.Extensions;
    using Melvitia.Applications.Tray.Updates;
    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.Common.Utilities.Interfaces;
    using Melvitia.Server.Core;
    using Melvitia.Server.Core.Utils.LoggingInterfaces;

    /// <inheritdoc />
    internal sealed class AdpTelemetry : IAdpTelemetry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdpTelemetry"/> class.
        /// </summary>
        /// <param name="coreLogger">coreLogger</param>
        /// <param name="hostApplication">hostApplication</param>
        /// <param name="adpAnalytics">adpAnalytics</param>
        /// <param name="adpInitializer">adpInitializer</param>
        public AdpTelemetry(
            ICoreLogger coreLogger,
            IHostApplication hostApplication,
            IAdpAnalytics adpAnalytics,
            IAdpInitializer adpInitializer)
        {
            // The start type is passed in its string form, because that is the form
            // AdpUtils.Initialize takes.
            string startType = hostApplication.StartType.ToString();
            // The callback handed to AdpUtils holds a reference to this instance, so AdpUtils can
            // reach its event subscribers later.
            AdpUtils.Initialize(
                coreLogger,
                adpAnalytics,
                adpInitializer,
                startType,
                this.OnStartupInformationLogged);
        }

        /// <inheritdoc />
        public event Action<AdpUtils.StartupInformation> StartupInformationLogged;

        /// <inheritdoc />
        public bool IsUserOptedIn => AdpUtils.IsUserOptedIn;

        /// <inheritdoc />
        public bool? PropertiesSettingsAvailable
        {
            // The value is stored in AdpUtils and not in this object, so a value set through one
            // instance can be read through any other instance.
            get => AdpUtils.PropertiesSettingsAvailable;
            set => AdpUtils.PropertiesSettingsAvailable = value;
        }

        /// <inheritdoc />
        public bool? IsAuthenticated
        {
            // This works the same way as PropertiesSettingsAvailable: the value is shared static
            // state inside AdpUtils.
            get => AdpUtils.IsAuthenticated;
            set => AdpUtils.IsAuthenticated = value;
        }

        /// <inheritdoc />
        public UpdateCheckResult? LastUpdateCheckResult
        {
            // The last update check result is also kept in AdpUtils, so any code that holds this
            // interface sees the latest value set.
            get => AdpUtils.LastUpdateCheckResult;
            set => AdpUtils.LastUpdateCheckResult = value;
        }

        /// <inheritdoc />
        public void LogUserConfigCorrupt(string message) => AdpUtils.LogUserConfigCorrupt(message);

        /// <inheritdoc />
        public void LogHeartbeat(string source) => AdpUtils.LogHeartbeat(source);

        /// <inheritdoc />
        public void LogShutdown(GenericType genericType, Exception exception, string source)
            => AdpUtils.LogShutdown(genericType, exception, source);

        /// <inheritdoc />
        public void Shutdown() => AdpUtils.UninitMc3();

        /// <summary>
        /// The null-conditional invoke drops the notification without error when no one has
        /// subscribed.
        /// </summary>
        private void OnStartupInformationLogged(AdpUtils.StartupInformation startupInformation) =>
            this.StartupInformationLogged?.Invoke(startupInformation);
    }
}
