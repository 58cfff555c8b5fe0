/*
 * Event data for a seek by Offset relative to Origin; NewPosition stays null until the handler
 * reports the resulting position.
 */
using System;
using System.IO;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerItemStreamSeekEventArgs : IpcServerCookieEventArgs
    {
        internal IpcServerItemStreamSeekEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public long Offset { get; internal set; }
        public SeekOrigin Origin { get; internal set; }
        public long? NewPosition { get; set; }
    }
}
