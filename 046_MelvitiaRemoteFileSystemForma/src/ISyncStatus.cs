/*
 * Status of one sync stream: its token, an update flag and an overwrite flag.
 */
namespace Melvitia.RemoteFileSystem.Forma
{
    internal interface ISyncStatus
    {
        string SyncToken { get; }
        bool Update { get; }
        bool Overwrite { get; }
    }
}
