using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Registers, updates and unregisters a drive's sync root with the operating system.
    /// </summary>
    internal interface IRegistrarInternal : IRegistrar
    {
        bool IsRegisteredId(string syncRootId);

        Task RegisterAsync(string syncRootId, FolderPath path, string displayName, FilePath iconPath, IReadOnlyCustomPropertyManager propertyManager);

        void UpdateCustomPropertyDefinitions(string syncRootId, IReadOnlyCustomPropertyManager propertyManager);

        void UpdateSyncRootDisplayInfo(string syncRootId, string displayName, FilePath iconPath);

        void UnRegister(string syncRootId);

        /// <summary>The sync root id of a drive, made from the drive's stable id.</summary>
        string GenerateSyncRootId(string stableId);
    }
}
