/*
 * Event data that opens a folder enumeration. Beside the inherited cookie, it carries the folder's
 * IdList, the owner window handle and the SHCONTF flags choosing which children to list.
 */
using callback.ShellBoost.Core.WindowsShell;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerFolderEnumInitEventArgs : IpcServerCookieEventArgs
    {
        internal IpcServerFolderEnumInitEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
        public IntPtr Hwnd { get; internal set; }
        public SHCONTF Options { get; internal set; }
    }
}
