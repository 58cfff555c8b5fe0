using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IVirtualSyncRoots
{
    void Remove(FileSystemPath path);

    bool IsInVirtualSyncRoot(FileSystemPath path);

    void Dispose();
}
