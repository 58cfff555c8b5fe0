using Xunit;

namespace FileSystemMonitor.Core.Tests;

public class FilteringConfigurationTests
{
    private static Filters Extensions(string fileExtensions) => new Filters(fileExtensions, "", "", "", "", "");

    [Fact]
    public void ANonRecursiveFolderContainsItsOwnPath()
    {
        Assert.True(new MonitorFolder("/data/work", false, null).ContainsPath("/data/work"));
    }
}
