/*
 * Declares the P/Invoke entry points of the native hive SDK library and a shared error helper.
 * Every import uses Cdecl and returns an int status, which callers treat as success only when it
 * is zero. Results come back through out parameters: handles as IntPtr, and strings copied into
 * caller-supplied byte buffers. The wrapper classes pass each status to ThrowError through their
 * CheckError, and ThrowError reads the native error text when a handle is available.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace JalranixHiveSDK.Internal
{
    public class JalranixHiveSDKWrapper
    {
        #region CEngineInformation
        /// <summary>
        /// The type comes back as a raw int, which callers cast to eEngineType.
        /// </summary>
        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_engineinformation_querytype", CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            EngineInformation_QueryType(
                IntPtr Handle,
                out int AType);

        /// <summary>
        /// Returns the major version as an unsigned 32-bit value. The minor version has its own
        /// export below.
        /// </summary>
        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_engineinformation_queryversion", CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            EngineInformation_QueryVersion(
                IntPtr Handle,
                out uint AVersion);

        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_engineinformation_queryminorversion", CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            EngineInformation_QueryMinorVersion(
                IntPtr Handle,
                out uint AMinorVersion);

        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_engineinformation_querystatus", CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            EngineInformation_QueryStatus(
                IntPtr Handle,
                out int AStatus);

        /// <summary>
        /// sizeLocation is the buffer capacity in bytes and neededLocation reports how many bytes
        /// the text needs. dataLocation may be zero to ask only for that size.
        /// </summary>
        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_engineinformation_querylocation", CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            EngineInformation_QueryLocation(
                IntPtr Handle,
                uint sizeLocation,
                out uint neededLocation,
                IntPtr dataLocation);
        #endregion CEngineInformation

        #region CEngineInformationCollection
        /// <summary>
        /// Count and At together enumerate a collection handle.
        /// </summary>
        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_engineinformationcollection_count", CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            EngineInformationCollection_Count(
                IntPtr Handle,
                out uint ACount);

        /// <summary>
        /// At returns a new engine handle for the given index through AEngine.
        /// </summary>
        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_engineinformationcollection_at", CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            EngineInformationCollection_At(
                IntPtr Handle,
                uint AIndex,
                out IntPtr AEngine);
        #endregion CEngineInformationCollection

        #region CEngineManager
        /// <summary>
        /// AFilePath must be a NUL-terminated UTF-8 byte array; a byte[] is marshaled as a pointer
        /// to its first element.
        /// </summary>
        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_enginemanager_queryrequiredengine", CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            EngineManager_QueryRequiredEngine(
                IntPtr Handle,
                byte[] AFilePath,
                out IntPtr AEngine);

        /// <summary>
        /// The engine type travels as an int, and the new engine handle comes back through AEngine.
        /// </summary>
        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_enginemanager_constructrequiredengine", CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            EngineManager_ConstructRequiredEngine(
                IntPtr Handle,
                int AType,
                uint AMajorVersion,
                out IntPtr AEngine);

        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_enginemanager_constructrequiredengine2", CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            EngineManager_ConstructRequiredEngine2(
                IntPtr Handle,
                int AType,
                uint AMajorVersion,
                uint AMinorVersion,
                out IntPtr AEngine);

        /// <summary>
        /// AEngine is a raw engine handle, which callers may pass as zero. ACommandName is a
        /// NUL-terminated UTF-8 array.
        /// </summary>
        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_enginemanager_installengine", CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            EngineManager_InstallEngine(
                IntPtr Handle,
                IntPtr AEngine,
                byte[] ACommandName);

        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_enginemanager_queryengines", CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            EngineManager_QueryEngines(
                IntPtr Handle,
                int AType,
                out IntPtr AEngines);

        /// <summary>
        /// The OEM flag is declared as a single byte, not a marshaled bool, so callers pass 1 or 0
        /// directly.
        /// </summary>
        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_enginemanager_setproductoemflag", CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            EngineManager_SetProductOEMFlag(
                IntPtr Handle,
                byte AIsOEMProduct);
        #endregion CEngineManager

        #region jalranix_hive_sdk.h
        /// <summary>
        /// Reports the native library's three-part version and needs no handle.
        /// </summary>
        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_getversion", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            GetVersion(
                out uint AMajor,
                out uint AMinor,
                out uint AMicro);

        /// <summary>
        /// Uses the same size-query pattern as the location query. AHasError also reports whether
        /// the instance currently holds an error.
        /// </summary>
        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_getlasterror", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            GetLastError(
                IntPtr AInstance,
                uint sizeErrorMessage,
                out uint neededErrorMessage,
                IntPtr dataErrorMessage,
                out byte AHasError);

        /// <summary>
        /// Takes any handle produced by this library. Wrapper exposes it for CBase objects.
        /// </summary>
        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_acquireinstance", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            AcquireInstance(
                IntPtr AInstance);

        /// <summary>
        /// CBase calls this from Dispose or its finalizer to release the native object behind a
        /// handle.
        /// </summary>
        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_releaseinstance", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            ReleaseInstance(
                IntPtr AInstance);

        /// <summary>
        /// Produces the first handle that the other calls start from. The three inputs are
        /// NUL-terminated UTF-8 arrays built by Wrapper.GetEngineManager.
        /// </summary>
        [DllImport("jalranix_hive_sdk.dll", EntryPoint = "adskhivesdk_getenginemanager", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            GetEngineManager(
                byte[] AProductLineCode,
                byte[] ARelease,
                byte[] ALanguage,
                out IntPtr AInstance);
        #endregion jalranix_hive_sdk.h

        /// <summary>
        /// Never returns; it always throws ExternalException with the original code. Native detail
        /// is appended only when the handle is nonzero and both GetLastError calls succeed and
        /// report an error. In every other case the message stays "JalranixHiveSDK Error".
        /// </summary>
        public static void ThrowError(IntPtr Handle, int errorCode)
        {
            string logMessage = "JalranixHiveSDK Error";
            // With a zero handle, which Wrapper always passes, no error text is fetched.
            if (Handle != IntPtr.Zero)
            {
                uint sizeErrorMessage = 0;
                uint neededErrorMessage = 0;
                byte hasError = 0;
                // The first call sends a zero size and no buffer, to learn the message length and
                // whether an error is recorded.
                if (GetLastError(Handle, 
                                 sizeErrorMessage, 
                                 out neededErrorMessage, 
                                 IntPtr.Zero, 
                                 out hasError) == 0 && hasError != 0)
                {
                    sizeErrorMessage = neededErrorMessage;
                    // The buffer is sized exactly to the reported length.
                    byte[] dataErrorMessage = new byte[sizeErrorMessage];
                    GCHandle pinDataErrorMessage = GCHandle.Alloc(
                        dataErrorMessage, GCHandleType.Pinned);
                    // The second call fills the pinned buffer. Its status and flag are checked
                    // again, so that bytes from a failed call are never decoded.
                    int code = GetLastError(Handle, 
                                            sizeErrorMessage, 
                                            out neededErrorMessage, 
                                            pinDataErrorMessage.AddrOfPinnedObject(), 
                                            out hasError);
                    // Unpinned straight after the native call, because decoding the managed array
                    // does not need a fixed address.
                    pinDataErrorMessage.Free();
                    if (code == 0 && hasError != 0)
                    {
                        // For example, native text "bad handle" gives the message "JalranixHiveSDK
                        // Error: bad handle".
                        logMessage += (": " + Encoding.UTF8.GetString(
                            dataErrorMessage).TrimEnd('\0'));
                    }
                }
            }
            // The native status is stored as the exception's ErrorCode, where callers can inspect
            // it.
            throw new ExternalException(logMessage, errorCode);
        }
    }
}
