using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Common.Windows.Utilities.Reset.Exceptions;

/// <summary>Some folders could not be renamed (they are in use); workspace folders get their own guidance.</summary>
[Serializable]
public sealed class UnableToRenameFoldersException : Exception
{
    public UnableToRenameFoldersException(IEnumerable<string> foldersNotRenamed, bool areWorkspaceFolders)
        : base("Some folders could not be renamed.")
    {
        FoldersNotRenamed = foldersNotRenamed.ToList();
        AreWorkspaceFolders = areWorkspaceFolders;
    }

    public IReadOnlyCollection<string> FoldersNotRenamed { get; }

    public bool AreWorkspaceFolders { get; }
}
