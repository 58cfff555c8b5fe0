/*
 * Event data asking which property key sits at a position in an item's property list. Index is
 * that position and can be set only inside this assembly, while the handler answers in Property.
 */
using callback.ShellBoost.Core.WindowsPropertySystem;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerItemGetPropertyEventArgs : IpcServerCookieEventArgs
    {
        internal IpcServerItemGetPropertyEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
        public int Index { get; internal set; }
        public PropertyKey Property { get; set; }
    }
}
