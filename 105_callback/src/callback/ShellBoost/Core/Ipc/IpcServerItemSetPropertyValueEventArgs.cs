/*
 * Event data for writing a property of the item in IdList. Both the PropertyKey and the new
 * PropVariant value can be set only inside this assembly, and the class overrides Dispose, calling
 * the base version first.
 */
using callback.ShellBoost.Core.WindowsPropertySystem;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerItemSetPropertyValueEventArgs : IpcServerCookieEventArgs
    {
        internal IpcServerItemSetPropertyValueEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
        public PropertyKey Property { get; internal set; }
        public PropVariant Value { get; internal set; }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!IsDisposed)
            {
                Value?.Dispose();
                Value = null;
            }
        }
    }
}
