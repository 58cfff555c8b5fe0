/*
 * Event data for one read: RequestedCount is how many bytes the client asked for, and the handler
 * returns the bytes in Output and the number it read in ReadCount.
 */
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerItemStreamReadEventArgs : IpcServerCookieEventArgs
    {
        internal IpcServerItemStreamReadEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public int RequestedCount { get; internal set; }
        public byte[] Output { get; set; }
        public int ReadCount { get; set; }
    }
}
