using System;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.Tasks;

/// <summary>Starts work on the thread pool; an interface so that tests can run it inline.</summary>
public interface ITaskFactory
{
    Task Run(Action action);

    Task Run(Func<Task> function);

    Task<T> Run<T>(Func<T> function);
}
