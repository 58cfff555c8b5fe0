using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IOnlineOnlyFileService
{
    bool IsOnlineOnlyFile(IFilePath filePath);
}
