using System.Threading;
using System.Threading.Tasks;
using JALVIREX.Core.Common;
using Xunit;

namespace JALVIREX.Client.SDK.Tests
{
    /// <summary>The core's named locks, as its provider calls take them: lock the named object, then dispose it inside.</summary>
    public class NamedLockTests
    {
        [Fact]
        public void HoldersOfOneName_NeverRunTogether()
        {
            var locks = new NamedLockManager();
            var inside = 0;
            var together = 0;

            Parallel.For(0, 200000, new ParallelOptions { MaxDegreeOfParallelism = 8 }, i =>
            {
                var namedLock = locks.GetLock("file.dwg");
                lock (namedLock)
                {
                    using (namedLock)
                    {
                        if (Interlocked.Increment(ref inside) != 1)
                            Interlocked.Increment(ref together);
                        Interlocked.Decrement(ref inside);
                    }
                }
            });

            Assert.Equal(0, together);
        }
    }
}
