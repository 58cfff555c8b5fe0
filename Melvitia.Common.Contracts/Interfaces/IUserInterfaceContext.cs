using System;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IUserInterfaceContext
{
    void BeginExecuteOnUIThread(Action action);

    void ExecuteOnUIThread(Action action);

    T ExecuteOnUIThread<T>(Func<T> func);

    Task ExecuteOnUIThreadAsync(Func<Task> action);

    Task ExecuteOnUIThreadAsync(Action action);

    Task<T> ExecuteOnUIThreadAsync<T>(Func<T> func);

    Task<T> ExecuteOnUIThreadAsync<T>(Func<Task<T>> func);

    void CoalesceOnUIThread(IBinaryGate gate, Action action);
}
