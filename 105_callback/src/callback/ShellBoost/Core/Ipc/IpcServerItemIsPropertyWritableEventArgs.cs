/*
 * Event data asking whether the given property of the item in IdList may be changed; IsWritable
 * stays false until the handler sets it.
 */
using callback.ShellBoost.Core.WindowsPropertySystem;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerItemIsPropertyWritableEventArgs : IpcServerCookieEventArgs
    {
        internal IpcServerItemIsPropertyWritableEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
        public PropertyKey Property { get; internal set; }
        public bool IsWritable { get; set; }
    }
}
