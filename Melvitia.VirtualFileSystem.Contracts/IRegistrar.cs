using System.Threading.Tasks;
using Autodesk.Common.IO;

namespace Melvitia.VirtualFileSystem.Contracts
{
    /// <summary>The sync roots registered with the operating system.</summary>
    public interface IRegistrar
    {
        /// <summary>True when the folder is the root of a registered sync root.</summary>
        Task<bool> IsRegisteredPathAsync(FolderPath path);
    }
}
