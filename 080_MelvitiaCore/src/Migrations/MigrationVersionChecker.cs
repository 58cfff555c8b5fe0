/*
 * Decides whether a version-specific migration still applies by comparing the tracker's last used
 * version with a target version. It logs both the last used and current versions first. A missing
 * or placeholder last used version always answers no.
 */
using System;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Utilities;

namespace Melvitia.Core.Migrations;

internal sealed class MigrationVersionChecker : IMigrationVersionChecker
{
    private readonly IVersionTracker _versionTracker;
    private readonly ILogger _logger;

    public MigrationVersionChecker(IVersionTracker versionTracker, ILogger logger)
    {
        Check.IsNotNull(versionTracker, nameof(versionTracker));
        Check.IsNotNull(logger, nameof(logger));

        _versionTracker = versionTracker;
        _logger = logger.CreateContextLogger(Tags.Migration);
    }

    public bool IsLastUsedVersionSmaller(Version version)
    {
        _logger.Trace("Last used version: {0}", _versionTracker.LastUsedVersion?.ToString() ?? "<null>");
        _logger.Trace("Current version: {0}", _versionTracker.CurrentVersion.ToString());

        // A null last used version, 0.0, or any version with major 0 lands here, so none of them
        // triggers a migration.
        if (IsLastUsedVersionEmpty())
        {
            //we probably just started to track the sub, so no reason to do the version specific migration
            return false;
        }

        // Example: last used 1.4 against target 2.0 returns true; last used 2.0 against target 2.0
        // returns false.
        return _versionTracker.LastUsedVersion < version;
    }

    private bool IsLastUsedVersionEmpty()
    {
        var defaultVersion = new Version();

        var lastUsedVersion = _versionTracker.LastUsedVersion;

        return lastUsedVersion == null || lastUsedVersion == defaultVersion || lastUsedVersion.Major == 0;
    }
}
