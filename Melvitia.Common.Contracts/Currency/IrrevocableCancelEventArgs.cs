using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Currency;

/// <summary>
/// Lets any handler cancel an operation; once cancelled it stays cancelled. Handlers may also add
/// tasks that the raiser waits for before going on.
/// </summary>
public class IrrevocableCancelEventArgs : EventArgs
{
    private readonly List<Task> _dependentTasks = new List<Task>();

    public bool IsCancelled { get; private set; }

    public IReadOnlyList<Task> DependentTasks => _dependentTasks;

    public void Cancel() => IsCancelled = true;

    public void AddDependentTask(Task task) => _dependentTasks.Add(task);
}
