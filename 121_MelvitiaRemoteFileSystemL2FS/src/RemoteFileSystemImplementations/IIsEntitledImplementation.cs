using System.Threading.Tasks;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IIsEntitledImplementation
    {
        Task<bool?> ExecuteAsync(string sourceFilter);
    }
}
