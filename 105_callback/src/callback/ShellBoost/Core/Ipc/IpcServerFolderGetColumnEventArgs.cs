/*
 * Event data asking which property backs a given column of a folder view: IdList and ColumnIndex
 * are set inside this assembly, and the handler answers in Property.
 */
using callback.ShellBoost.Core.WindowsPropertySystem;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerFolderGetColumnEventArgs : IpcServerEventArgs
    {
        internal IpcServerFolderGetColumnEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
        public int ColumnIndex { get; internal set; }
        public PropertyKey Property { get; set; }
    }
}
