using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IVirtualSyncRoots
{
    void Remove(FileSystemPath path);
    bool IsInVirtualSyncRoot(FileSystemPath path);
    void Dispose();
}
