using System;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;
using Xunit;

namespace Melvitia.RemoteFileSystem.Contracts.Tests;

public class ProjectInfoTests
{
    private sealed class Project : IProject
    {
        public ProjectId Id { get; set; } = new ProjectId("p-1");
        public string HubUrn { get; set; } = "urn:hub";
        public string HubName { get; set; } = "Hub";
        public string ProjectName { get; set; } = "Bridge";
        public Uri Url { get; set; } = new Uri("https://127.0.0.1/projects/p-1");
        public DateTimeOffset CreationDate { get; set; }
        public string DriveType { get; set; } = "Docs";
        public bool Archived { get; set; }
        public string SourceId { get; set; } = "src";
        public string L2FSUrl { get; set; } = "https://127.0.0.1/l2fs//collections/h1/filesystems/p9/";
        public string GetL2FSUrlReference() => L2FSUrl;
    }

    [Fact]
    public void ProjectInfoTakesHubAndFileSystemIdsFromTheL2FSAddress()
    {
        var info = new Project().ToCWProjectInfo();

        Assert.Equal("h1", info.CollectionId);
        Assert.Equal("p9", info.FileSystemId);
        Assert.Equal("p-1", info.ProjectId);
        Assert.Equal("https://127.0.0.1/projects/p-1", info.ProjectWebUrl);
        Assert.False(info.Archived);
    }

    [Fact]
    public void ArchivedProjectGivesArchivedProjectInfo()
    {
        Assert.True(new Project { Archived = true }.ToCWProjectInfo().Archived);
    }

    [Fact]
    public void AddressWithoutTheSegmentsGivesNoIds()
    {
        var info = new Project { L2FSUrl = "https://127.0.0.1/collections" }.ToCWProjectInfo();

        Assert.Null(info.CollectionId);
        Assert.Null(info.FileSystemId);
    }

    [Fact]
    public void ProjectWithoutDriveTypeIsRefused()
    {
        Assert.Throws<ArgumentException>(() => new Project { DriveType = null! }.ToCWProjectInfo());
    }

    [Theory]
    [InlineData("token", true, SubscriptionSyncReason.Resubscribe)]
    [InlineData("", false, SubscriptionSyncReason.InitialSync)]
    [InlineData("token", false, SubscriptionSyncReason.IncrementalUpdate)]
    public void SyncReasonFollowsResubscribeAndToken(string? token, bool resubscribe, SubscriptionSyncReason expected)
    {
        Assert.Equal(expected, SubscriptionSyncReasonHelper.From(token!, resubscribe));
    }
}
