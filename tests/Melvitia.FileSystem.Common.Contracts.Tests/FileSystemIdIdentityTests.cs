using Melvitia.FileSystem.Common.Contracts;
using Xunit;

namespace Melvitia.FileSystem.Common.Contracts.Tests;

public class FileSystemIdIdentityTests
{
    [Fact]
    public void HasSameIdentityAs_ComparesUniqueIdsAndIgnoresMetadata()
    {
        var version1 = new FileSystemId("urn:item:1", "v1");

        Assert.True(version1.HasSameIdentityAs(new FileSystemId("urn:item:1", "v2")));
        Assert.False(version1.HasSameIdentityAs(new FileSystemId("urn:item:2", "v1")));
        Assert.False(version1.HasSameIdentityAs(null));
    }
}
