using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IHydrationManager
{
    /// <summary>Queues the file so that its hydration state is checked.</summary>
    void EnqueueFileForHydrationCheck(IFilePath filePath);
}
