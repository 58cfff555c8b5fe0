using System.Diagnostics.CodeAnalysis;

namespace Melvitia.Connector.Forge.Common;

/// <summary>
/// A connector configuration for Forge offline datasources.
/// </summary>
[ExcludeFromCodeCoverage]
public class ForgeOfflineConnectorConfiguration
{
    /// <summary>
    /// The name of icon to use in the datasource.
    /// </summary>
    public string IconName { get; }

    /// <summary>
    /// The link to use in the About command.
    /// </summary>
    public string AboutLink { get; }

    /// <summary>
    /// Creates a new instance of <see cref="ForgeOfflineConnectorConfiguration"/>.
    /// </summary>
    /// <param name="iconName">The icon name including file extension (ex: Small_Icon_32x32.ico) </param>
    /// <param name="aboutLink">The link to use in the About command</param>
    public ForgeOfflineConnectorConfiguration(string iconName, string aboutLink)
    {
        // Either value may be null or empty; GetInformation then falls back to a warning icon and
        // About to a default help page.
        IconName = iconName;
        AboutLink = aboutLink;
    }
}
