using Autodesk.Common.IO;
using System.Collections.Generic;
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IMelvitiaServicesBridge
{
    IEnumerable<ILegacyDataSourceInstance> GetLegacyDataSourceInstances();

    FilePath GetInventorProjectFromWorkspacePaths(FilePath sourceFile);
}
