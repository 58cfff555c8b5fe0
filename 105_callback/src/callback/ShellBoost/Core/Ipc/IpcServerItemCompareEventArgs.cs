/*
 * Event data for comparing two item id lists under SHCIDS options. All three inputs have internal
 * setters, and the only property a handler can set is the inherited HResult.
 */
using callback.ShellBoost.Core.WindowsShell;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerItemCompareEventArgs : IpcServerEventArgs
    {
        internal IpcServerItemCompareEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList1 { get; internal set; }
        public ShellItemIdList IdList2 { get; internal set; }
        public SHCIDS Options { get; internal set; }
    }
}
