namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>A remote call's answer that carries one folder.</summary>
    public interface ISingleFolderResponse
    {
        IRemoteFolder ResultFolder { get; }
    }
}
