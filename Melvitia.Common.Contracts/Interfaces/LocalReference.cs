using System;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>
/// A reference a file holds, by the reader's reference id, and the path it must point at.
/// </summary>
public sealed class LocalReference
{
    public LocalReference(FilePath path, string referenceId)
    {
        Path = path ?? throw new ArgumentNullException(nameof(path));
        ReferenceId = referenceId;
    }

    public FilePath Path { get; }

    public string ReferenceId { get; }
}
