using System;

namespace Melvitia.Common.Utilities.Process;

public interface IProcessManager
{
    event EventHandler<ProcessEventArgs> ProcessExited;

    AddResult Add(int processId);

    void Add(int processId, string? alternateProcessName);

    bool TryGet(int processId, out ProcessData processData);

    bool AddAndTryGet(int processId, out ProcessData processData);
}
