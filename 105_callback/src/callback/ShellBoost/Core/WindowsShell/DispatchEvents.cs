/*
 * Subscribes a managed object to a COM connection point and turns each incoming IDispatch call
 * into a .NET Event. The constructor finds the connection point for the given interface ID on the
 * container, advises this object and keeps the cookie; Dispose or the finalizer later unadvises
 * with that cookie. COM calls IDispatch.Invoke, which packs the DISPID and arguments into
 * DispatchEventArgs, raises Event and writes back any Result a handler set. ICustomQueryInterface
 * makes the object answer as IDispatch for both IDispatch and the advised interface ID.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using ShellN;

namespace callback.ShellBoost.Core.WindowsShell
{
    public class DispatchEventArgs : EventArgs
    {
        public DispatchEventArgs(int dispId, params object[] arguments)
        {
            DispId = dispId;
            // Invoke passes null when a call has no arguments; that becomes an empty array, so
            // handlers can read Arguments without a null check.
            Arguments = arguments ?? Array.Empty<object>();
        }

        public int DispId { get; }

        public object[] Arguments { get; }

        /// <summary>
        /// A handler sets this; Invoke copies it into the caller's result VARIANT, and a null
        /// Result becomes an empty VARIANT there.
        /// </summary>
        public object Result { get; set; }

        public override string ToString()
        {
            // Example: DispId 7 with arguments "a" and 3 gives "7 a | 3".
            var result = DispId.ToString();
            if (Arguments != null && Arguments.Length != 0)
                result += " " + string.Join(" | ", Arguments);

            return result;
        }
    }

    public class DispatchEvents : IDispatch, ICustomQueryInterface, IDisposable
    {
        public event EventHandler<DispatchEventArgs> Event;

        private bool _disposedValue = false;

        private static Guid IID_IManagedObject = new Guid("{C3FCC19E-A970-11D2-8B5A-00A0C9B7C9C4}");

        private IConnectionPoint _connection;

        private int _cookie;

        private Guid _iid;

        public DispatchEvents(Guid interfaceId, object container)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));

            if (!(container is IConnectionPointContainer connectionPointContainer))
                throw new ArgumentException(null, nameof(container));

            _iid = interfaceId;
            // Advise runs only if a connection point came back; otherwise _cookie stays 0 and no
            // events arrive.
            connectionPointContainer.FindConnectionPoint(ref _iid, out _connection);
            if (_connection != null)
            {
                _connection.Advise(this, out _cookie);
            }
        }

        public Guid InterfaceId => _iid;

        protected virtual void OnEvent(object sender, DispatchEventArgs e)
        {
            Event?.Invoke(this, e);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                }

                // Unadvise
                var connectionPoint = Interlocked.Exchange(ref _connection, null);
                if (connectionPoint != null)
                {
                    connectionPoint.Unadvise(_cookie);
                    _cookie = 0;
                    Marshal.ReleaseComObject(connectionPoint);
                }

                _disposedValue = true;
            }
        }

        ~DispatchEvents()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        // Prevent .NET from returning COM clsids on QueryInterface calls back into the .NET ccw interface
        CustomQueryInterfaceResult ICustomQueryInterface.GetInterface(ref Guid iid, out IntPtr ppv)
        {
            if (iid == typeof(IDispatch).GUID || iid == _iid)
            {
                // Ignore mode stops the runtime from calling this method again while it builds the
                // IDispatch pointer, which would otherwise recurse.
                ppv = Marshal.GetComInterfaceForObject(this, typeof(IDispatch), CustomQueryInterfaceMode.Ignore);
                return CustomQueryInterfaceResult.Handled;
            }

            ppv = IntPtr.Zero;
            // Failed makes the query for IID_IManagedObject fail outright; every other IID gets
            // the runtime's default handling.
            if (iid == IID_IManagedObject)
                return CustomQueryInterfaceResult.Failed;

            return CustomQueryInterfaceResult.NotHandled;
        }

        #region IDispatch

        HRESULT IDispatch.Invoke(int dispIdMember, Guid riid, int lcid, System.Runtime.InteropServices.ComTypes.INVOKEKIND wFlags, ref System.Runtime.InteropServices.ComTypes.DISPPARAMS pDispParams, IntPtr pvarResult, IntPtr pExcepInfo, IntPtr puArgErr)
        {
            // IDispatch stores arguments last-first in rgvarg, so Arguments[0] is the last
            // argument of the call.
            var args = pDispParams.cArgs > 0 ? Marshal.GetObjectsForNativeVariants(pDispParams.rgvarg, pDispParams.cArgs) : null;
            var eventArgs = new DispatchEventArgs(dispIdMember, args);

            OnEvent(this, eventArgs);
            var result = eventArgs.Result;

            // A caller that wants no result passes a null pointer, and Result is then ignored.
            if (pvarResult != IntPtr.Zero)
            {
                Marshal.GetNativeVariantForObject(result, pvarResult);
            }

            return HRESULT.S_OK;
        }

        /// <summary>
        /// Names are never mapped to DISPIDs, so callers must invoke by DISPID.
        /// </summary>
        HRESULT IDispatch.GetIDsOfNames(Guid riid, string[] names, int cNames, int lcid, int[] rgDispId) => HRESULT.E_NOTIMPL;

        HRESULT IDispatch.GetTypeInfo(int iTInfo, int lcid, out ITypeInfo ppTInfo)
        {
            ppTInfo = null;
            return HRESULT.E_NOTIMPL;
        }

        HRESULT IDispatch.GetTypeInfoCount(out int pctinfo)
        {
            // Zero tells callers no type information exists, which matches GetTypeInfo returning
            // E_NOTIMPL.
            pctinfo = 0;
            return HRESULT.S_OK;
        }

        #endregion
    }
}
