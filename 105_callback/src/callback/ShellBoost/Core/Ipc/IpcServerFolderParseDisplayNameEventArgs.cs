/*
 * Event data for turning a display name into an item id list relative to the folder in IdList. The
 * request brings the bind context, owner window, the name and an SFGAO mask of wanted attributes.
 * The handler returns RelativeIdList, the attributes, and Eaten, the count of characters it
 * consumed.
 */
using callback.ShellBoost.Core.WindowsShell;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerFolderParseDisplayNameEventArgs : IpcServerEventArgs
    {
        internal IpcServerFolderParseDisplayNameEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
        public ShellBindContext BindContext { get; internal set; }
        public IntPtr Hwnd { get; internal set; }
        public string DisplayName { get; internal set; }
        public SFGAO AttributesMask { get; internal set; }
        public SFGAO Attributes { get; set; }
        public int Eaten { get; set; }
        public ShellItemIdList RelativeIdList { get; set; }
    }
}
