using System;
using System.Collections.Generic;
using System.IO;

namespace Melvitia.Common.Utilities.Reset.Utils;

/// <summary>
/// Where the product keeps what a reset removes, all under the user's local application data
/// folder (or under another root, for a reset of a copied profile).
/// </summary>
public sealed class ResetLocations
{
    public ResetLocations()
        : this(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))
    {
    }

    public ResetLocations(string localApplicationDataFolder)
    {
        VendorFolder = Path.Combine(localApplicationDataFolder, "Autodesk");
        ProductFolder = Path.Combine(VendorFolder, "Desktop Connector");
        DatabaseFolders = new[] { Path.Combine(ProductFolder, "Data") };
        SubscriptionListFile = Path.Combine(ProductFolder, "Subscriptions", "ProjectSubscriptions.json");
        SubscriptionImportFile = Path.Combine(ProductFolder, "Subscriptions", "Import", "ProjectSubscriptions.json");
    }

    /// <summary>The vendor's folder; .NET keeps the product programs' user settings in folders here.</summary>
    public string VendorFolder { get; }

    public string ProductFolder { get; }

    /// <summary>The folders of the product's databases.</summary>
    public IReadOnlyList<string> DatabaseFolders { get; }

    /// <summary>The programs whose user-settings folders (&lt;program&gt;_Url_&lt;hash&gt;) are configuration.</summary>
    public IReadOnlyList<string> ConfigurationProgramNames { get; } = new[]
    {
        "DesktopConnector.Applications.Tray.exe",
        "DesktopConnector.Applications.Tray"
    };

    /// <summary>The list of subscribed projects that the product keeps up to date.</summary>
    public string SubscriptionListFile { get; }

    /// <summary>A list placed here is subscribed again by the product at its next start.</summary>
    public string SubscriptionImportFile { get; }
}
