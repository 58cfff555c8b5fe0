/*
 * Event data for a dictionary command: Input holds the request dictionary, and Output starts as an
 * empty IpcDictionary created in the constructor.
 */
using System;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerDictionaryCommandEventArgs : IpcServerEventArgs
    {
        internal IpcServerDictionaryCommandEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName) :
            base(contextCookie, handle, interfaceId, objectId, clientProcessId, clientPrincipalName)
        {
            // Output has no setter, so a handler adds its entries to this instance instead of
            // replacing it, and it is never null.
            Output = new IpcDictionary();
        }
        public ShellItemIdList IdList { get; internal set; }
        public IcpServerDictionaryCommand Command { get; internal set; }
        public IpcDictionary Input { get; internal set; }
        public IpcDictionary Output { get; }
    }
}
