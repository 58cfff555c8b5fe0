/*
 * Event data asking how an Explorer pane, identified by a GUID, should be shown for a folder; the
 * handler answers in State.
 */
using callback.ShellBoost.Core.WindowsShell;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerFolderGetPaneStateEventArgs : IpcServerEventArgs
    {
        internal IpcServerFolderGetPaneStateEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
        public Guid Pane { get; internal set; }
        public EXPLORERPANESTATE State { get; set; }
        /// <summary>
        /// Computed on each read by looking the GUID up through ExplorerPanes.GetName.
        /// </summary>
        public string PaneName => ExplorerPanes.GetName(Pane);
    }
}
