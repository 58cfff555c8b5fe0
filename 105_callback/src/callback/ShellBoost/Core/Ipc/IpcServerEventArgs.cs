/*
 * Base event data for one request arriving at the IPC server. It records the client's context
 * cookie, RPC binding handle, interface and object ids, process id and principal name, and
 * registers itself with ShellContext as it is built. HResult starts at E_NOTIMPL until a handler
 * sets another value, and derived request types add their own inputs and outputs. The binding
 * handle lets code impersonate the calling client, and Dispose reverts an impersonation still in
 * force.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.Ipc
{
    internal class IpcServerEventArgs : EventArgs, IDisposable
    {
        /// <summary>
        /// Lazy, so the process lookup happens only when ClientProcess or ClientProcessName is
        /// first read; a failed lookup is cached as null.
        /// </summary>
        private readonly Lazy<Process> _clientProcess;
        private readonly IntPtr _handle;
        internal IpcServerEventArgs(long contextCookie, IntPtr handle,
            Guid interfaceId, Guid objectId, int clientProcessId, string clientPrincipalName)
        {
            ContextCookie = contextCookie;
            _handle = handle;
            ClientPrincipalName = clientPrincipalName;
            ClientProcessId = clientProcessId;
            InterfaceId = interfaceId;
            ObjectId = objectId;
            _clientProcess = new Lazy<Process>(LoadProcess);
            HResult = HResults.E_NOTIMPL;

            // This runs in the base constructor, before any derived constructor body, so the
            // registered object is not yet fully initialized.
            ShellContext.SetContext(this);
        }
        public long ContextCookie { get; }
        public string ClientPrincipalName { get; }
        public Guid ObjectId { get; }
        public Guid InterfaceId { get; }
        public int ClientProcessId { get; }
        public int HResult { get; set; }
        public bool IsImpersonating { get; private set; }
        public Process ClientProcess => _clientProcess.Value;
        public bool IsDisposed { get; private set; }

        public string ClientProcessName
        {
            get
            {
                var process = ClientProcess;
                // Falls back to the id as text when no process could be found, e.g. "1234" for a
                // client with id 1234 that has already exited.
                return process == null ? ClientProcessId.ToString() : ClientProcess.ProcessName;
            }
        }

        private Process LoadProcess()
        {
            try
            {
                // GetProcessById throws when no process has that id, and the catch turns that into
                // null.
                return Process.GetProcessById(ClientProcessId);
            }
            catch
            {
                return null;
            }
        }

        #region Impersonation
        public int Impersonate(bool throwOnError = false)
        {
            // Repeated calls are no-ops returning 0, so a single RevertToSelf undoes them all.
            if (IsImpersonating)
            {
                return 0;
            }
            // The RPC status is returned unchanged: 0 on success, otherwise the error code, thrown
            // as Win32Exception only when throwOnError is set. IsImpersonating stays false on
            // failure.
            int result = RpcImpersonateClient(_handle);
            if (result != 0)
            {
                if (throwOnError)
                {
                    throw new Win32Exception(result);
                }
                return result;
            }
            IsImpersonating = true;
            return 0;
        }

        public void RevertToSelf()
        {
            if (!IsImpersonating)
            {
                return;
            }
            // A failed revert throws before IsImpersonating is cleared, so a later call, including
            // one from Dispose, tries again.
            int result = RpcRevertToSelfEx(_handle);
            if (result != 0)
            {
                throw new Win32Exception(result);
            }
            IsImpersonating = false;
        }
        #endregion Impersonation

        [DllImport("rpcrt4")]
        private extern static int RpcImpersonateClient(IntPtr BindingHandle);
        [DllImport("rpcrt4")]
        private extern static int RpcRevertToSelfEx(IntPtr BindingHandle);

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // Dispose reverts any impersonation still active. The finalizer leaves it: it runs
                    // on its own thread after the call, where a failed revert would end the process.
                    RevertToSelf();
                }
                IsDisposed = true;
            }
        }

        ~IpcServerEventArgs() {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Support
    }
}
