/*
 * Base for managed objects that own a native SDK handle. The handle is released through the native
 * library at most once, by Dispose or by the finalizer. Nonzero native return codes are turned
 * into exceptions.
 */
using System;
using JalranixHiveSDK.Internal;

namespace JalranixHiveSDK
{
    public class CBase : IDisposable
    {
        protected IntPtr Handle;

        public CBase(IntPtr NewHandle)
        {
            Handle = NewHandle;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Zeroing the handle after release makes a second Dispose a no-op.
            if (Handle != IntPtr.Zero)
            {
                JalranixHiveSDKWrapper.ReleaseInstance(Handle);
                Handle = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~CBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Zero means success. Any other code throws through ThrowError, which uses this handle to
        /// add the native error text.
        /// </summary>
        protected void CheckError(int errorCode)
        {
            if (errorCode != 0)
            {
                JalranixHiveSDKWrapper.ThrowError(Handle, errorCode);
            }
        }

        public IntPtr GetHandle()
        {
            return Handle;
        }
    }
}
