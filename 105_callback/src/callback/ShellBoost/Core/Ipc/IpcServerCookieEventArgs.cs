/*
 * Abstract step between the base IPC event data and the request types that also carry a long
 * Cookie, whose setter is internal to this assembly.
 */
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal abstract class IpcServerCookieEventArgs : IpcServerEventArgs
    {
        internal IpcServerCookieEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public long Cookie { get; internal set; }
    }
}
