/*
 * Event data for locating an item's image at a requested width, height and color depth. The
 * handler returns the image file path, IEIFLAG options and a priority; unlike the size fields,
 * Options has a public setter.
 */
using callback.ShellBoost.Core.WindowsShell;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerImageGetLocationEventArgs : IpcServerEventArgs
    {
        internal IpcServerImageGetLocationEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public int ColorDepth { get; internal set; }
        public IEIFLAG Options { get; set; }
        public string ImageFilePath { get; set; }
        public int Priority { get; set; }
    }
}
