using System;

namespace Melvitia.NamespaceExtension.Contracts
{
    /// <summary>What runs after the shell server's native proxy starts and stops.</summary>
    public interface IVfsShellServerMountLogic
    {
        void RunPostStartLogic(Guid nativeProxyId);

        void RunPostStopLogic(Guid nativeProxyId);
    }
}
