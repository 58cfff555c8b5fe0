using Autodesk.Common.IO;
using Autodesk.Common.Logging;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IModifiedPlaceholderInSyncClearer
{
    void Enqueue(FileSystemPath path);

    void Shutdown();
}
