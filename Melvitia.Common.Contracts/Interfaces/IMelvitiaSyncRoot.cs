namespace Melvitia.Common.Contracts.Interfaces;

public interface IMelvitiaSyncRoot
{
    string Id { get; }

    bool IsOurSyncRootForCurrentUser(string syncRootId);
}
