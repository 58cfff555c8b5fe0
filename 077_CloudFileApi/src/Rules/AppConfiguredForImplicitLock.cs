/*
 * Pairs one file extension with the executable names allowed an implicit lock on it, and matches a
 * process by the file name of its path, ignoring case.
 */
namespace CloudFileApi.Rules;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melvitia.Common.Contracts.Currency;

internal sealed record AppConfiguredForImplicitLock(string extension, IEnumerable<string> configuredApps)
{
    private readonly IEnumerable<string> _configuredApps = configuredApps ?? throw new ArgumentNullException(nameof(configuredApps));

    /// <summary>
    /// The null check runs on each read.
    /// </summary>
    public string Extension => extension ?? throw new ArgumentNullException(nameof(extension));

    public bool IsApplicationConfiguredForImplicitLock(ProcessInfo pi)
    {
        if (pi.Path is null)
        {
            return false;
        }
        // Only the file name is compared, so a process at C:\Tools\app.exe matches a configured
        // "APP.EXE".
        return _configuredApps.Any(application => string.Equals(application, Path.GetFileName(pi.Path), StringComparison.OrdinalIgnoreCase));
    }
}
