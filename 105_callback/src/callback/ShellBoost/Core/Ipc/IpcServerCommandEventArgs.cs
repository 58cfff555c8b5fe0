/*
 * Event data for a command request aimed at an item list, carrying the inherited Cookie. IdList
 * and Command have internal setters, while Value can be set by any code, such as the handler.
 */
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerCommandEventArgs : IpcServerCookieEventArgs
    {
        internal IpcServerCommandEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
        public IcpServerCommand Command { get; internal set; }
        public long Value { get; set; }
    }
}
