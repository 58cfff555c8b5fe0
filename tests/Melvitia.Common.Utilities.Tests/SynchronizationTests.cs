using System;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Common.Utilities.Synchronization;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class SynchronizationTests
{
    [Fact]
    public async Task ResourceLocker_HandsTheResourceToOneHolderAtATime()
    {
        var locker = new SynchronizationFactory().CreateResourceLocker(() => new object(), "test");
        var first = await locker.LockAsync(CancellationToken.None);
        var second = locker.LockAsync(CancellationToken.None);
        await Task.Delay(50);
        Assert.False(second.IsCompleted);

        first.Dispose();
        using var held = await second;
        Assert.NotNull(held.Resource);
    }

    [Fact]
    public async Task ReaderWriterLock_WriterWaitsForReaders()
    {
        var rw = new SynchronizationFactory().CreateAsyncReaderWriterLock();
        var reader = await rw.ReaderLockAsync(CancellationToken.None);
        using (await rw.ReaderLockAsync(CancellationToken.None))
        {
        }

        var writer = rw.WriterLockAsync(CancellationToken.None);
        await Task.Delay(50);
        Assert.False(writer.IsCompleted);
        reader.Dispose();
        (await writer).Dispose();
    }

    [Fact]
    public async Task AsyncLock_WaitIsCancellable()
    {
        var asyncLock = new SynchronizationFactory().CreateAsyncLock();
        using var held = await asyncLock.LockAsync(CancellationToken.None);
        using var cts = new CancellationTokenSource(30);
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => asyncLock.LockAsync(cts.Token));
    }
}
