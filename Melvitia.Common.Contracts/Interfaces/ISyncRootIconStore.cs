using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISyncRootIconStore
{
    FilePath CopyToStableLocation(Guid driveId, FilePath sourceIcon);
}
