using System.Collections.Generic;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IDesktopConnectorServiceClient
{
    IEnumerable<int> GetProcessesWithLockOnFile(string path);
}
