namespace Melvitia.VirtualFileSystem.Contracts
{
    public interface IEngineCallbackSettings
    {
        bool ClearInSyncOnFileModify { get; }

        int GetDownloadPipeSize();
    }
}
