using System;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.Tasks;

public sealed class TaskFactory : ITaskFactory
{
    public Task Run(Action action) => Task.Run(action);

    public Task Run(Func<Task> function) => Task.Run(function);

    public Task<T> Run<T>(Func<T> function) => Task.Run(function);
}
