using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.Synchronization;

/// <summary>Many readers or one writer at a time; awaitable.</summary>
public sealed class AsyncReaderWriterLock : IAsyncReaderWriterLock
{
    private readonly Nito.AsyncEx.AsyncReaderWriterLock _lock = new Nito.AsyncEx.AsyncReaderWriterLock();

    public async Task<IDisposable> ReaderLockAsync(CancellationToken cancellationToken)
        => await _lock.ReaderLockAsync(cancellationToken).ConfigureAwait(false);

    public async Task<IDisposable> WriterLockAsync(CancellationToken cancellationToken)
        => await _lock.WriterLockAsync(cancellationToken).ConfigureAwait(false);
}
