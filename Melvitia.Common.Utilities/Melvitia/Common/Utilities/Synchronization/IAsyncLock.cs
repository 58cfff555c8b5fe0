using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.Synchronization;

public interface IAsyncLock
{
    Task<IDisposable> LockAsync(CancellationToken cancellationToken);

    IDisposable Lock(CancellationToken cancellationToken);
}
