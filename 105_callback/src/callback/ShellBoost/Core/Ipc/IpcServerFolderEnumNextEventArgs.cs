/*
 * Event data for fetching the next batch of children in an enumeration, with the handler filling
 * ChildIds.
 */
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerFolderEnumNextEventArgs : IpcServerCookieEventArgs
    {
        internal IpcServerFolderEnumNextEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public int RequestedCount { get; internal set; }
        /// <summary>
        /// Counts what was actually supplied, not what was asked for: 3 ids against a
        /// RequestedCount of 10 give 3, and a null array gives 0.
        /// </summary>
        public int FetchedCount => ChildIds != null ? ChildIds.Length : 0;
        public ShellItemId[] ChildIds { get; set; }
    }
}
