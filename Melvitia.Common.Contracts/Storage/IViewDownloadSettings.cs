using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Contracts.Storage;

public interface IViewDownloadSettings
{
    bool ViewDownloadEnabled { get; }

    /// <summary>How long a project's folder permissions stay current before they are synced again.</summary>
    System.TimeSpan SyncInterval { get; }
}
