/*
 * Event data asking for the SFGAO attributes of the item in IdList: AttributesMask says which bits
 * the caller wants, and the handler sets Attributes.
 */
using callback.ShellBoost.Core.WindowsShell;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerItemGetAttributesEventArgs : IpcServerEventArgs
    {
        internal IpcServerItemGetAttributesEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
        public SFGAO AttributesMask { get; internal set; }
        public SFGAO Attributes { get; set; }
    }
}
