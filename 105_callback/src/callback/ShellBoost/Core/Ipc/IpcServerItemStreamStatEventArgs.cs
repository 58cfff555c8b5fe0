/*
 * Event data asking for stream statistics, which the handler fills into the STATSTG in Stat, the
 * only member besides the inherited Cookie.
 */
using callback.ShellBoost.Core.WindowsShell;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerItemStreamStatEventArgs : IpcServerCookieEventArgs
    {
        internal IpcServerItemStreamStatEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public STATSTG Stat { get; set; }
    }
}
