/*
 * Event data asking for the display name of the item in IdList. DesignName holds the SHGDNF flags
 * selecting the form of the name, and the handler returns the text in Name.
 */
using callback.ShellBoost.Core.WindowsShell;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerItemGetDisplayNameEventArgs : IpcServerEventArgs
    {
        internal IpcServerItemGetDisplayNameEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
        public SHGDNF DesignName { get; set; }
        public string Name { get; set; }
    }
}
