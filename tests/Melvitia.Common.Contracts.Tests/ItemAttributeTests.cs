using System;
using Melvitia.Common.Contracts.FileSystem.Common;
using Xunit;

namespace Melvitia.Common.Contracts.Tests;

public class ItemAttributeTests
{
    [Fact]
    public void LockInformationIsEqualWhenStatusOwnerAndTimeAre()
    {
        var time = new DateTimeOffset(2024, 1, 2, 3, 4, 5, TimeSpan.Zero);

        Assert.Equal(new FileLockInformation(FileLockStatus.Locked, "ann", time), new FileLockInformation(FileLockStatus.Locked, "ann", time));
        Assert.NotEqual(new FileLockInformation(FileLockStatus.Locked, "ann", time), new FileLockInformation(FileLockStatus.Locked, "bob", time));
    }

    [Fact]
    public void FolderHasNamingStandardOnlyWhenOneIsAttached()
    {
        var standard = new FolderNamingStandard(new[] { new NamingStandard { Id = "7" } });

        Assert.True(standard.HasNamingStandard);
        Assert.False(FolderNamingStandard.Empty.HasNamingStandard);
        Assert.Equal(standard, new FolderNamingStandard(new[] { new NamingStandard { Id = "7" } }));
    }

    [Fact]
    public void PropertyValueShowsItsValueUnlessGivenADisplayText()
    {
        Assert.Equal("12", new FileSystemPropertyValue(12).DisplayValue);
        Assert.Equal("Locked", new FileSystemPropertyValue(true, "Locked").DisplayValue);
    }
}
