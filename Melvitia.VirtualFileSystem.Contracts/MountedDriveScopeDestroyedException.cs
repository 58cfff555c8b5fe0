using System;

namespace Melvitia.VirtualFileSystem.Contracts
{
    /// <summary>Releasing the services of a drive being dismounted failed.</summary>
    public sealed class MountedDriveScopeDestroyedException : Exception
    {
        public MountedDriveScopeDestroyedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
