using System;
using System.Collections.Generic;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Xunit;

namespace Melvitia.RemoteFileSystem.Contracts.Tests;

public class RemoteItemTests
{
    [Fact]
    public void RemoteFileShowsItsNameAndFindsPropertiesWhateverTheCase()
    {
        var file = new RemoteFile(new FileSystemId("f1", ""), new FileSystemId("d1", ""), new FileSystemName("Plan.dwg"),
            10, 2, null!, DateTimeOffset.Now, DateTimeOffset.Now,
            properties: new[] { new KeyValuePair<string, IFileSystemPropertyValue>("ReferenceId", new FileSystemPropertyValue("r-7")) });

        Assert.Equal("Plan.dwg", file.DisplayName);
        Assert.Equal("r-7", file.Properties["referenceid"].Value);
        Assert.Equal(FileComplianceInformation.UnknownCompliance(), file.ComplianceInformation);
    }
}
