using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.Synchronization;

/// <summary>A mutual exclusion lock that can be awaited; it is not reentrant.</summary>
public sealed class AsyncLock : IAsyncLock
{
    private readonly Nito.AsyncEx.AsyncLock _lock = new Nito.AsyncEx.AsyncLock();

    public async Task<IDisposable> LockAsync(CancellationToken cancellationToken)
        => await _lock.LockAsync(cancellationToken).ConfigureAwait(false);

    public IDisposable Lock(CancellationToken cancellationToken) => _lock.Lock(cancellationToken);
}
