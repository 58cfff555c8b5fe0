using System;
using Melvitia.Common.Contracts.FileSystem.Common;
using Xunit;

namespace Melvitia.Common.Contracts.Tests;

public class FileSystemNameTests
{
    [Fact]
    public void NamesDifferingOnlyInCaseAreEqualAndHashAlike()
    {
        var a = new FileSystemName("Plan.DWG");
        var b = "plan.dwg".ToFileSystemName();

        Assert.True(a == b);
        Assert.Equal(a.GetHashCode(), b.GetHashCode());
        Assert.Equal("Plan.DWG", a.ToString());
    }

    [Theory]
    [InlineData("a/b")]
    public void NameWithCharacterNotAllowedInAFileNameIsRefused(string value)
    {
        Assert.Throws<ArgumentException>(() => new FileSystemName(value));
    }

    [Theory]
    [InlineData(@"C:\work\Plan.dwg", "Plan.dwg")]
    [InlineData(@"C:\work\Sub\", "Sub")]
    [InlineData(@"C:\", "")]
    public void GetFileNameGivesTheLastNameOfThePath(string path, string expected)
    {
        Assert.Equal(expected, new Autodesk.Common.IO.FolderPath(path).GetFileName().Value);
    }
}
