using Melvitia.Common.Contracts.FileSystem.Virtual;
using System.Threading.Tasks;

namespace Melvitia.Core
{
    /// <summary>
    /// Ensures that the correct workspace lock icon is applied while implicit locking is active.
    /// </summary>
    internal interface IWorkspaceActivityImplicitLockingIconEnforcer
    {
        /// <summary>
        /// Enforces the lock icon for the item described by the given hint, if needed.
        /// </summary>
        /// <param name="hint">The workspace activity hint.</param>
        Task EnforceLockIconIfNeededAsync(IWorkspaceActivityHint hint);
    }
}
