using System.Diagnostics;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IProcessRetriever
{
    Process GetProcessById(int processId);
}
