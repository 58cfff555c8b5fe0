using System;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IProcesses
{
    /// <summary>The id of the process that started the process behind <paramref name="processHandle"/>.</summary>
    int GetParentProcessId(IntPtr processHandle);
}
