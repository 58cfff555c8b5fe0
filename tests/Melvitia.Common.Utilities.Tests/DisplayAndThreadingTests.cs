using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Common.Utilities.Display;
using Melvitia.Common.Utilities.Threading;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class DisplayAndThreadingTests
{
    [Fact]
    public void FileSize_UsesBinaryUnitsWithADecimalOnlyForSmallFractionalValues()
    {
        var previous = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            var provider = new FileSizeFormatProvider();
            Assert.Equal("1 KB", string.Format(provider, "{0}", 10));
            Assert.Equal("2 KB", string.Format(provider, "{0}", 2048));
            Assert.Equal("1.5 GB", string.Format(provider, "{0}", 1610612736L));
            Assert.Equal("20 MB", string.Format(provider, "{0}", 20L * 1024 * 1024 + 1));
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }
    }

    [Fact]
    public void AsyncPump_RunsContinuationsOnTheCallingThread()
    {
        var caller = Thread.CurrentThread.ManagedThreadId;
        var continuedOn = AsyncPump.Run(async () =>
        {
            await Task.Delay(10);
            return Thread.CurrentThread.ManagedThreadId;
        });
        Assert.Equal(caller, continuedOn);
    }
}
