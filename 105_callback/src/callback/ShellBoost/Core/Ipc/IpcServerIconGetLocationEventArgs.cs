/*
 * Event data for locating an item's icon. The request gives IdList and GILIN flags, and the
 * handler answers with the icon file path, an index within that file and GILOUT flags.
 */
using callback.ShellBoost.Core.WindowsShell;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerIconGetLocationEventArgs : IpcServerEventArgs
    {
        internal IpcServerIconGetLocationEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
        public GILIN InOptions { get; internal set; }
        public GILOUT OutOptions { get; set; }
        public string IconFilePath { get; set; }
        public int IconIndex { get; set; }
    }
}
