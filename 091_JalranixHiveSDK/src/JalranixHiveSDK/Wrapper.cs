/*
 * Static entry points for calls that do not start from an existing wrapped object: the library
 * version, the last error for an instance, acquiring or releasing an instance, and the engine
 * manager that produces the other wrapped objects. Its own CheckError always passes a zero handle,
 * so failures here throw with only the generic message and the status code.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using JalranixHiveSDK.Internal;

namespace JalranixHiveSDK
{
    internal class Wrapper
    {
        private static void CheckError(int errorCode)
        {
            if (errorCode != 0)
            {
                // We don't have a handle at the time so pass IntPtr.Zero.
                JalranixHiveSDKWrapper.ThrowError(IntPtr.Zero, errorCode);
            }
        }

        public static void GetVersion(out uint AMajor, out uint AMinor, out uint AMicro)
        {
            CheckError(JalranixHiveSDKWrapper.GetVersion(out AMajor,
                                                     out AMinor,
                                                     out AMicro));
        }

        /// <summary>
        /// Queries the size and then fills the buffer, sending a null instance as a zero handle.
        /// Returns whether the native side reports an error, and always sets the message, which may
        /// be empty.
        /// </summary>
        public static bool GetLastError(CBase   AInstance, 
                                        out string AErrorMessage)
        {
            IntPtr handle = IntPtr.Zero;
            if (AInstance != null)
            {
                handle = AInstance.GetHandle();
            }
            byte  error = 0;
            uint sizeErrorMessage = 0;
            uint neededErrorMessage = 0;
            // Unlike ThrowError, this method throws on any nonzero status from either call instead
            // of ignoring it.
            CheckError(JalranixHiveSDKWrapper.GetLastError(handle, 
                                                       sizeErrorMessage, 
                                                       out neededErrorMessage, 
                                                       IntPtr.Zero, 
                                                       out error));
            sizeErrorMessage = neededErrorMessage;
            // A reported size of zero gives an empty array and therefore an empty message.
            byte[] dataErrorMessage = new byte[sizeErrorMessage];
            GCHandle pinDataErrorMessage = GCHandle.Alloc(dataErrorMessage, GCHandleType.Pinned);
            CheckError(JalranixHiveSDKWrapper.GetLastError(handle, 
                                                       sizeErrorMessage, 
                                                       out neededErrorMessage, 
                                                       pinDataErrorMessage.AddrOfPinnedObject(), 
                                                       out error));
            pinDataErrorMessage.Free();            
            AErrorMessage = Encoding.UTF8.GetString(dataErrorMessage).TrimEnd('\0');
            // The result comes from the flag set by the second call, not the first.
            return (error != 0);
        }

        /// <summary>
        /// A null instance is passed as a zero handle.
        /// </summary>
        public static void AcquireInstance(CBase AInstance)
        {
            IntPtr handle = IntPtr.Zero;
            if (AInstance != null)
            {
                handle = AInstance.GetHandle();
            }
            CheckError(JalranixHiveSDKWrapper.AcquireInstance(handle));
        }

        public static void ReleaseInstance(CBase AInstance)
        {
            IntPtr handle = IntPtr.Zero;
            if (AInstance != null)
            {
                handle = AInstance.GetHandle();
            }
            CheckError(JalranixHiveSDKWrapper.ReleaseInstance(handle));
        }

        public static CEngineManager GetEngineManager(string AProductLineCode,
                                           string ARelease,
                                           string ALanguage)
        {
            // Each string gets '\0' appended before UTF-8 encoding. A null string concatenates as
            // empty and becomes a one-byte array.
            byte[] productLineCode = Encoding.UTF8.GetBytes(AProductLineCode + '\0');
            byte[] release = Encoding.UTF8.GetBytes(ARelease + '\0');
            byte[] language = Encoding.UTF8.GetBytes(ALanguage + '\0');           
            IntPtr instance = IntPtr.Zero;
            CheckError(
                JalranixHiveSDKWrapper.GetEngineManager(
                    productLineCode, release, language, out instance));
            // The returned manager owns the handle and releases it when disposed or finalized.
            return new CEngineManager(instance);
        }
    }
}
