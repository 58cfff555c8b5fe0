/*
 * Wraps a native engine manager handle and returns engine information objects built from its
 * results. Engines can be looked up for a file, described from a type and version, listed by type,
 * or installed. Strings go out as NUL-terminated UTF-8 byte arrays and enum values as ints. Every
 * native return code passes through CheckError, so a nonzero code throws before any result wrapper
 * is created.
 */
using System;
using System.Text;
using JalranixHiveSDK.Internal;

namespace JalranixHiveSDK
{
    public class CEngineManager : CBase
    {
        public CEngineManager(IntPtr NewHandle) : base(NewHandle)
        {
        }

        public CEngineInformation QueryRequiredEngine(string AFilePath)
        {
            // Appending '\0' before encoding gives the native side a C string, so "a.dwg" becomes
            // 6 bytes.
            byte[] engineLocation = Encoding.UTF8.GetBytes(AFilePath + '\0');
            IntPtr engineInfo = IntPtr.Zero;
            CheckError(JalranixHiveSDKWrapper.EngineManager_QueryRequiredEngine(
                Handle, engineLocation, out engineInfo));
            // The returned wrapper owns the new handle and releases it when disposed.
            return new CEngineInformation(engineInfo);
        }

        public CEngineInformation ConstructRequiredEngine(eEngineType AType, 
                                                          uint        AMajorVersion)
        {
            int dataType = (int)AType;
            IntPtr engineInfo = IntPtr.Zero;
            CheckError(
               JalranixHiveSDKWrapper.EngineManager_ConstructRequiredEngine(
                   Handle, dataType, AMajorVersion, out engineInfo));
            return new CEngineInformation(engineInfo);
        }

        /// <summary>
        /// Same as ConstructRequiredEngine, but also passes a minor version.
        /// </summary>
        public CEngineInformation ConstructRequiredEngine2(eEngineType AType,
                                                           uint        AMajorVersion,
                                                           uint        AMinorVersion)
        {
            int dataType = (int)AType;
            IntPtr engineInfo = IntPtr.Zero;
            CheckError(
                JalranixHiveSDKWrapper.EngineManager_ConstructRequiredEngine2(
                    Handle, dataType, AMajorVersion, AMinorVersion, out engineInfo));
            return new CEngineInformation(engineInfo);
        }

        public void InstallEngine(CEngineInformation AEngine, string ACommandName)
        {
            IntPtr engineInfoHandle = IntPtr.Zero;
            // A null engine is passed as a zero handle rather than rejected here.
            if (AEngine != null)
            {
                engineInfoHandle = AEngine.GetHandle();
            }
            byte[] commandName = Encoding.UTF8.GetBytes(ACommandName + '\0');
            CheckError(JalranixHiveSDKWrapper.EngineManager_InstallEngine(
                Handle, engineInfoHandle, commandName));
        }

        public CEngineInformationCollection QueryEngines(eEngineType AType)
        {
            int dataType = (int)AType;
            IntPtr engines = IntPtr.Zero;
            CheckError(JalranixHiveSDKWrapper.EngineManager_QueryEngines(
                Handle, dataType, out engines));
            return new CEngineInformationCollection(engines);
        }

        public void SetProductOEMFlag(bool AIsOEMProduct)
        {
            // The bool is sent as a single byte: 1 for true, 0 for false.
            CheckError(JalranixHiveSDKWrapper.EngineManager_SetProductOEMFlag(
                Handle, (byte)(AIsOEMProduct ? (byte)1 : (byte)0)));
        }
    }
}
