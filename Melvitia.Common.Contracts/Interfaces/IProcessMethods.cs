using System.Diagnostics;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IProcessMethods
{
    Process Start(string fileName);

    Process Start(string fileName, string arguments);

    Process Start(ProcessStartInfo startInfo);

    Process[] GetProcessesByName(string processName);

    Process GetCurrentProcess();
}
