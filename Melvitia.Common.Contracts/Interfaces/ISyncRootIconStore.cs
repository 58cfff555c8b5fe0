using System;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISyncRootIconStore
{
    FilePath CopyToStableLocation(Guid driveId, FilePath sourceIcon);
}
