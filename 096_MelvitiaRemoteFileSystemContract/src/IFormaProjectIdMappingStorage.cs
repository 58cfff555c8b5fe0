/*
 * Contract for a store that maps a cwProjectId to a forgeDmProjectId and forgeDmHubId, with
 * reverse lookups, an optional old subscription unique id per cwProjectId, and deletion by
 * cwProjectId.
 */
namespace Melvitia.RemoteFileSystem.Contracts;

public interface IFormaProjectIdMappingStorage
{
    bool IsEnabled { get; }

    void AddOrUpdate(string cwProjectId, string forgeDmProjectId, string forgeDmHubId);

    string TryGetForgeDmProjectId(string cwProjectId);

    string TryGetCwProjectId(string forgeDmProjectId);
    
    string TryGetForgeDmHubId(string forgeDmProjectId);

    bool SetOldSubscriptionUniqueId(string cwProjectId, string oldSubscriptionUniqueId);

    string TryGetCwProjectIdByOldUniqueId(string oldSubscriptionUniqueId);

    void Delete(string cwProjectId);
}
