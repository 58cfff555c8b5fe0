/*
 * Event data asking for the default SHCOLSTATE flags of one column in the folder identified by
 * IdList; the handler writes its answer to State.
 */
using callback.ShellBoost.Core.WindowsShell;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerFolderGetDefaultColumnStateEventArgs : IpcServerEventArgs
    {
        internal IpcServerFolderGetDefaultColumnStateEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
        public int ColumnIndex { get; internal set; }
        public SHCOLSTATE State { get; set; }
    }
}
