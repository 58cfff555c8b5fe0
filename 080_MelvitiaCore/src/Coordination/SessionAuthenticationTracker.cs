/*
 * Holds a single flag that is set once an authenticated user is seen.
 */
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.Coordination
{
    /// <summary>
    /// Canonical <see cref="ISessionAuthenticationTracker"/>. Singleton.
    /// </summary>
    internal sealed class SessionAuthenticationTracker : ISessionAuthenticationTracker
    {
        /// <summary>
        /// Volatile so readers on other threads see the write without a lock; nothing resets it to
        /// false.
        /// </summary>
        private volatile bool _observed;

        /// <inheritdoc />
        public bool HasObservedAuthenticatedUserInThisSession => _observed;

        /// <inheritdoc />
        public void MarkAuthenticationObserved() => _observed = true;
    }
}
