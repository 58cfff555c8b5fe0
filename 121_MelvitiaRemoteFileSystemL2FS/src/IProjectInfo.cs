using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>What is known of a subscribed project: its root folder, ids and web address.</summary>
    internal interface IProjectInfo
    {
        string ProjectRootFolder { get; }

        string SubscriptionUniqueId { get; }

        bool IsCwSubscription { get; }

        ProjectId ProjectId { get; }

        string ProjectWebUrl { get; }

        string HubId { get; }

        string CollectionId { get; }

        string FileSystemId { get; }
    }
}
