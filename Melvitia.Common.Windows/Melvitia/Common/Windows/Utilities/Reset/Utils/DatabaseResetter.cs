using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melvitia.Common.Utilities.Reset.Utils;
using Melvitia.Common.Windows.Utilities.Reset.Exceptions;

namespace Melvitia.Common.Windows.Utilities.Reset.Utils;

/// <summary>
/// Removes the product's databases. The pre-flight check renames each database folder aside
/// first: a folder that can't be renamed is in use, and then every rename is undone so that
/// nothing has changed. The reset deletes the renamed folders (or the folders themselves when no
/// pre-flight ran).
/// </summary>
public sealed class DatabaseResetter : IDatabaseResetter
{
    private readonly ResetLocations _locations;
    private readonly Dictionary<string, string> _renamed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public DatabaseResetter(ResetLocations locations)
    {
        _locations = locations ?? throw new ArgumentNullException(nameof(locations));
    }

    public DatabaseResetterResult RunDatabaseResetPreflightCheck()
    {
        _renamed.Clear();
        var failed = new List<string>();
        var now = DateTime.Now;
        foreach (var folder in _locations.DatabaseFolders.Where(Directory.Exists))
        {
            var aside = FolderOperations.TryRenameAside(folder, now);
            if (aside is null)
            {
                failed.Add(folder);
            }
            else
            {
                _renamed.Add(folder, aside);
            }
        }

        if (failed.Count > 0)
        {
            foreach (var pair in _renamed)
            {
                Directory.Move(pair.Value, pair.Key);
            }

            _renamed.Clear();
        }

        return new DatabaseResetterResult(Array.Empty<string>(), new Dictionary<string, string>(_renamed), failed);
    }

    /// <exception cref="UnableToRemoveFilesException">Some files could not be deleted.</exception>
    public DatabaseResetterResult RunDatabaseReset()
    {
        var removed = new List<string>();
        var leftOver = new List<string>();
        foreach (var folder in _locations.DatabaseFolders)
        {
            var actual = _renamed.TryGetValue(folder, out var aside) ? aside : folder;
            if (!Directory.Exists(actual))
            {
                continue;
            }

            var notDeleted = FolderOperations.DeleteFolder(actual);
            if (notDeleted.Count == 0)
            {
                removed.Add(folder);
            }

            leftOver.AddRange(notDeleted);
        }

        _renamed.Clear();
        if (leftOver.Count > 0)
        {
            throw new UnableToRemoveFilesException(leftOver);
        }

        return new DatabaseResetterResult(removed, new Dictionary<string, string>(), Array.Empty<string>());
    }
}
