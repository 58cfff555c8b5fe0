/*
 * Creates a leveler over a collection of diff records under a root folder.
 */
using Autodesk.Common.IO;
using SyncEngine.Model;
using System.Collections.Generic;

namespace Melvitia.Core
{
    internal interface ISyncOperationLevelerFactory
    {
        ISyncOperationLeveler Create(FolderPath rootFolder, IReadOnlyCollection<DiffRecord> syncOperationDiffRecords);
    }
}
