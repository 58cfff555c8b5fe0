using System;
using System.Threading.Tasks;

namespace Melvitia.VirtualFileSystem.Contracts
{
    /// <summary>
    /// Work bound to a mounted drive's service scope: started when the drive's scope is created (in
    /// InitializationPriority order) and stopped when it is destroyed. A failure is reported with
    /// MountedDriveScopeCreatedException or MountedDriveScopeDestroyedException.
    /// </summary>
    public interface IMountedDriveScope
    {
        int InitializationPriority { get; }

        Task ScopeCreatedAsync(IServiceProvider scopedServiceProvider, IMountedDrive drive);

        void ScopeDestroyed();
    }
}
