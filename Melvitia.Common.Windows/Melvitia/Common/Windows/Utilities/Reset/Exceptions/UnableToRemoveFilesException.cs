using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Common.Windows.Utilities.Reset.Exceptions;

/// <summary>Some files or folders of a reset step could not be deleted.</summary>
[Serializable]
public sealed class UnableToRemoveFilesException : Exception
{
    public UnableToRemoveFilesException(IEnumerable<string> filesNotRemoved)
        : this(filesNotRemoved, null)
    {
    }

    public UnableToRemoveFilesException(IEnumerable<string> filesNotRemoved, Exception? innerException)
        : base("Some files could not be removed.", innerException)
    {
        FilesNotRemoved = filesNotRemoved.ToList();
    }

    public IReadOnlyCollection<string> FilesNotRemoved { get; }
}
