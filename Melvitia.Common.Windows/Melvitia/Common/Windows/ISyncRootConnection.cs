namespace Melvitia.Common.Windows;

/// <summary>Connects the engine's callbacks to its sync roots, and disconnects them.</summary>
public interface ISyncRootConnection
{
    void ConnectSyncRoots();

    void DisconnectSyncRoots();
}
