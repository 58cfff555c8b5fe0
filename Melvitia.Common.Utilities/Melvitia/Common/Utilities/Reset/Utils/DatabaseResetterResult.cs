using System.Collections.Generic;

namespace Melvitia.Common.Utilities.Reset.Utils;

/// <summary>
/// What a database reset step did: the folders it deleted, and in the pre-flight check the
/// folders it renamed aside (old name to new name) and those it could not rename.
/// </summary>
public sealed class DatabaseResetterResult
{
    public DatabaseResetterResult(
        IReadOnlyCollection<string> removedDatabaseDirectories,
        IReadOnlyDictionary<string, string> renamedDatabaseDirectories,
        IReadOnlyCollection<string> renameFailedDatabaseDirectories)
    {
        RemovedDatabaseDirectories = removedDatabaseDirectories;
        RenamedDatabaseDirectories = renamedDatabaseDirectories;
        RenameFailedDatabaseDirectories = renameFailedDatabaseDirectories;
    }

    public IReadOnlyCollection<string> RemovedDatabaseDirectories { get; }

    public IReadOnlyDictionary<string, string> RenamedDatabaseDirectories { get; }

    public IReadOnlyCollection<string> RenameFailedDatabaseDirectories { get; }
}
