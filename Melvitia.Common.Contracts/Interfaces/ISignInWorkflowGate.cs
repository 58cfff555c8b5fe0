using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISignInWorkflowGate
{
    Task WaitUntilIdleAsync(CancellationToken ct);

    IDisposable Acquire();
}
