/*
 * Event data asking for the value of one property of the item in IdList. The handler supplies that
 * value as a PropVariant in Value, and the class overrides Dispose, calling the base version
 * first.
 */
using callback.ShellBoost.Core.WindowsPropertySystem;
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerItemGetPropertyValueEventArgs : IpcServerCookieEventArgs
    {
        internal IpcServerItemGetPropertyValueEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
        }
        public ShellItemIdList IdList { get; internal set; }
        public PropertyKey Property { get; internal set; }
        public PropVariant Value { get; set; }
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
