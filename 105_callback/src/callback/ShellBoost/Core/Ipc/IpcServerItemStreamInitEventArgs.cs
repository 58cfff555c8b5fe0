/*
 * Event data that opens a stream over the item in IdList, accompanied by the inherited Cookie.
 */
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerItemStreamInitEventArgs : IpcServerCookieEventArgs
    {
        internal IpcServerItemStreamInitEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
    }
}
