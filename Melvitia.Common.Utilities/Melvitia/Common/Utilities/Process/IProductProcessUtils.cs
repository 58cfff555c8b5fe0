using System.Collections.Generic;

namespace Melvitia.Common.Utilities.Process;

public interface IProductProcessUtils
{
    IReadOnlyList<System.Diagnostics.Process> GetRunningProductProcesses();
}
