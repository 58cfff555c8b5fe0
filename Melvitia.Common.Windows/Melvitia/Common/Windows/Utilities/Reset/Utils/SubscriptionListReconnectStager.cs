using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Melvitia.Common.Utilities.Reset.Utils;
using Melvitia.Common.Windows.Utilities.Reset.Exceptions;

namespace Melvitia.Common.Windows.Utilities.Reset.Utils;

/// <summary>
/// After a reset, stages the projects that were subscribed for the product to subscribe again at
/// its next start: the product's list of subscribed projects (a JSON array of project ids) is
/// copied to the import location. Without a reconnect, a staged list left from before is removed.
/// </summary>
public sealed class SubscriptionListReconnectStager : ISubscriptionListReconnectStager
{
    private readonly ResetLocations _locations;

    public SubscriptionListReconnectStager(ResetLocations locations)
    {
        _locations = locations ?? throw new ArgumentNullException(nameof(locations));
    }

    /// <returns>The project ids staged.</returns>
    /// <exception cref="UnableToStageReconnectException">The list could not be read or written.</exception>
    public IReadOnlyCollection<string> RunSubscriptionListReconnect(bool reconnectExistingProjects)
    {
        try
        {
            if (!reconnectExistingProjects || !File.Exists(_locations.SubscriptionListFile))
            {
                if (File.Exists(_locations.SubscriptionImportFile))
                {
                    File.Delete(_locations.SubscriptionImportFile);
                }

                return Array.Empty<string>();
            }

            var contents = File.ReadAllText(_locations.SubscriptionListFile);
            var projectIds = Regex.Matches(contents, "\"((?:[^\"\\\\]|\\\\.)*)\"").Cast<Match>()
                .Select(m => Regex.Unescape(m.Groups[1].Value))
                .Distinct(StringComparer.Ordinal)
                .ToList();
            Directory.CreateDirectory(Path.GetDirectoryName(_locations.SubscriptionImportFile)!);
            File.Copy(_locations.SubscriptionListFile, _locations.SubscriptionImportFile, true);
            return projectIds;
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            throw new UnableToStageReconnectException("The list of projects to reconnect could not be staged.", ex);
        }
    }
}
