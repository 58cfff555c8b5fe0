/*
 * Supplies the version the program last ran as, read from user settings, alongside the version of
 * the executing assembly.
 */
using System;
using System.Reflection;
using Melvitia.Core;
using Melvitia.Core.Migrations;

namespace Melvitia.Applications.Tray.Migrations
{
    internal sealed class VersionTracker : IVersionTracker
    {
        private readonly Lazy<Version> _lastUsedVersion;

        public VersionTracker(IReadOnlyUserSettings settings)
        {
            // The settings are read only on the first LastUsedVersion access and the result is
            // then cached. An empty or null stored value yields null, while a malformed one makes
            // that first access throw from the Version constructor.
            _lastUsedVersion = new Lazy<Version>(() => GetLastUsedVersion(settings));

            CurrentVersion = Assembly.GetExecutingAssembly().GetName().Version;
        }

        public Version LastUsedVersion => _lastUsedVersion.Value;

        public Version CurrentVersion { get; }

        private static Version GetLastUsedVersion(IReadOnlyUserSettings settings)
        {
            string lastUsedVersionStr = settings.LastRunVersion;
            if (string.IsNullOrEmpty(lastUsedVersionStr))
            {
                return null;
            }

            return new Version(lastUsedVersionStr);
        }
    }
}
