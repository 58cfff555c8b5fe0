/*
 * Event data for a raw execute request: Input carries the client's bytes and can be set only
 * inside this assembly, while Output holds whatever byte reply the handler assigns, null until
 * then.
 */
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerExecuteEventArgs : IpcServerEventArgs
    {
        internal IpcServerExecuteEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public byte[] Input { get; internal set; }
        public byte[] Output { get; set; }
    }
}
