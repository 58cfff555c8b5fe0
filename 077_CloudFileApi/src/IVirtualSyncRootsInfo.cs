using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IVirtualSyncRootsInfo
{
    bool IsInVirtualSyncRoot(FileSystemPath path);
}
