using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IModifiedPlaceholderInSyncClearer
{
    void Enqueue(FileSystemPath path);
    void Shutdown();
}
