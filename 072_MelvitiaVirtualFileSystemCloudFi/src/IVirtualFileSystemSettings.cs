using System;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Settings the host gives the Cloud Files drive.
    /// </summary>
    public interface IVirtualFileSystemSettings
    {
        /// <summary>How long after its last change a structured-storage file's change is still taken as new.</summary>
        TimeSpan LastModifiedConstraint { get; }
    }
}
