using System;

namespace Melvitia.VirtualFileSystem.Contracts
{
    /// <summary>Creating the services of a drive being mounted failed.</summary>
    public sealed class MountedDriveScopeCreatedException : Exception
    {
        public MountedDriveScopeCreatedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
