using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melvitia.Common.Utilities.Reset.Utils;
using Melvitia.Common.Windows.Utilities.Reset.Exceptions;

namespace Melvitia.Common.Windows.Utilities.Reset.Utils;

/// <summary>
/// Deletes the user settings of the product's programs: the folders .NET keeps them in,
/// named &lt;program&gt;_Url_… or &lt;program&gt;_StrongName_… in the vendor's folder.
/// </summary>
public sealed class ConfigResetter : IConfigResetter
{
    private readonly ResetLocations _locations;

    public ConfigResetter(ResetLocations locations)
    {
        _locations = locations ?? throw new ArgumentNullException(nameof(locations));
    }

    /// <exception cref="UnableToRemoveFilesException">Some files could not be deleted.</exception>
    public ConfigResetterResult RunConfigReset()
    {
        var removed = new List<string>();
        var leftOver = new List<string>();
        if (Directory.Exists(_locations.VendorFolder))
        {
            foreach (var folder in Directory.GetDirectories(_locations.VendorFolder).Where(IsConfigurationFolder))
            {
                var notDeleted = FolderOperations.DeleteFolder(folder);
                leftOver.AddRange(notDeleted);
                if (notDeleted.Count == 0)
                {
                    removed.Add(folder);
                }
            }
        }

        if (leftOver.Count > 0)
        {
            throw new UnableToRemoveFilesException(leftOver);
        }

        return new ConfigResetterResult(removed);
    }

    private bool IsConfigurationFolder(string folder)
    {
        var name = Path.GetFileName(folder);
        return _locations.ConfigurationProgramNames.Any(program =>
            name.StartsWith(program + "_Url_", StringComparison.OrdinalIgnoreCase)
            || name.StartsWith(program + "_StrongName_", StringComparison.OrdinalIgnoreCase));
    }
}
