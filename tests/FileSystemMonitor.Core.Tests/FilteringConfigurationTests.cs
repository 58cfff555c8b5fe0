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

    [Fact]
    public void AppendingToACloneLeavesTheOriginalFiltersAlone()
    {
        var original = Extensions(".dwg");
        var clone = (Filters)original.Clone();

        clone.AppendFiltersConfig(Extensions(".tmp"));

        Assert.Equal(new[] { ".dwg" }, original.FileExtensions);
    }

    [Fact]
    public void MergingWithFiltersThatForbidFilesWithoutExtensionForbidsThem()
    {
        var merged = Extensions(".dwg");

        merged.AppendFiltersConfig(Extensions(".;.tmp"));

        Assert.False(merged.AllowFilesWithoutExtension);
    }
}
