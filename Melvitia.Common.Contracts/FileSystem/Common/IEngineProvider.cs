using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IEngineProvider
{
    void Start();

    void Stop();
}
