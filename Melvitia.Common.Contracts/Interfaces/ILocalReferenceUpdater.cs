using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILocalReferenceUpdater
{
    /// <summary>
    /// Rewrites the given references of <paramref name="file"/> as they must read once the file is at
    /// <paramref name="destinationPath"/>; the result tells whether they were updated.
    /// </summary>
    bool UpdateReferences(FilePath file, FilePath destinationPath, IEnumerable<LocalReference> references, FilePath? inventorProjectFile);
}
