using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Tasks;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class CollectionAndTaskHelperTests
{
    [Fact]
    public void ExceptOne_RemovesOnlyTheFirstEqualItem()
    {
        Assert.Equal(new[] { 2, 1, 3 }, new[] { 1, 2, 1, 3 }.ExceptOne(1).ToArray());
        Assert.Equal(new[] { 4, 5 }, new[] { 4, 5 }.ExceptOne(9).ToArray());
    }

    [Fact]
    public async Task ForEachAsync_RunsEveryItemWithinTheLimit()
    {
        var running = 0;
        var maxRunning = 0;
        var done = 0;

        await Enumerable.Range(0, 20).ForEachAsync(async (item, ct) =>
        {
            var now = Interlocked.Increment(ref running);
            InterlockedMax(ref maxRunning, now);
            await Task.Delay(5, ct);
            Interlocked.Decrement(ref running);
            Interlocked.Increment(ref done);
        }, 3, CancellationToken.None);

        Assert.Equal(20, done);
        Assert.InRange(maxRunning, 1, 3);
    }

    [Fact]
    public async Task ForEachAsync_RethrowsAFailureAfterTheOthersRan()
    {
        var done = 0;

        await Assert.ThrowsAsync<System.InvalidOperationException>(() => Enumerable.Range(0, 5).ForEachAsync((item, ct) =>
        {
            Interlocked.Increment(ref done);
            return item == 2 ? Task.FromException(new System.InvalidOperationException()) : Task.CompletedTask;
        }, 2, CancellationToken.None));

        Assert.Equal(5, done);
    }

    private static void InterlockedMax(ref int target, int value)
    {
        int current;
        while ((current = Volatile.Read(ref target)) < value && Interlocked.CompareExchange(ref target, value, current) != current)
        {
        }
    }
}
