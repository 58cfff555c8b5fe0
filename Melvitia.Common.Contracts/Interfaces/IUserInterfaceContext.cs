using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IUserInterfaceContext
{
    void BeginExecuteOnUIThread(Action action);
    void ExecuteOnUIThread(Action action);
    Task ExecuteOnUIThreadAsync(Func<Task> action);
    void CoalesceOnUIThread(IBinaryGate gate, Action action);
}
