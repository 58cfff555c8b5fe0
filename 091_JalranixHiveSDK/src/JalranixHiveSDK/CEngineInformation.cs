/*
 * Reads the properties of one engine behind a native handle. Each query passes an out variable to
 * the native function and checks its return code before the value is used. The location query uses
 * two calls: the first asks for the needed buffer size, the second fills a pinned buffer that is
 * then decoded as UTF-8.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using JalranixHiveSDK.Internal;

namespace JalranixHiveSDK
{
    public class CEngineInformation : CBase
    {
        public CEngineInformation(IntPtr NewHandle) : base(NewHandle)
        {
        }

        public eEngineType QueryType()
        {
            int dataType = 0;
            CheckError(JalranixHiveSDKWrapper.EngineInformation_QueryType(Handle, out dataType));
            // The native integer is cast straight to the enum, so a value with no named member
            // comes through as a plain number.
            return (eEngineType)dataType;
        }

        public uint QueryVersion()
        {
            uint dataVersion = 0;
            CheckError(JalranixHiveSDKWrapper.EngineInformation_QueryVersion(Handle, out dataVersion));
            return dataVersion;
        }

        public uint QueryMinorVersion()
        {
            uint dataMinorVersion = 0;
            CheckError(JalranixHiveSDKWrapper.EngineInformation_QueryMinorVersion(Handle, out dataMinorVersion));
            return dataMinorVersion;
        }

        public eEngineStatus QueryStatus()
        {
            int dataStatus = 0;
            CheckError(JalranixHiveSDKWrapper.EngineInformation_QueryStatus(Handle, out dataStatus));
            return (eEngineStatus)dataStatus;
        }

        public string QueryLocation()
        {
            uint sizeLocation = 0;
            uint neededLocation = 0;
            // The first call passes a zero size and a null buffer only to learn the number of
            // bytes needed.
            CheckError(JalranixHiveSDKWrapper.EngineInformation_QueryLocation(Handle, sizeLocation, 
                                                                          out neededLocation, IntPtr.Zero));
            sizeLocation = neededLocation;
            byte[] dataLocation = new byte[sizeLocation];

            // Pinning keeps the array at a fixed address while native code writes into it.
            GCHandle pinDataLocation = GCHandle.Alloc(dataLocation, GCHandleType.Pinned);
            CheckError(JalranixHiveSDKWrapper.EngineInformation_QueryLocation(
                Handle, sizeLocation, out neededLocation, pinDataLocation.AddrOfPinnedObject()));
            pinDataLocation.Free();
            // Trailing NUL bytes are trimmed, so a 4-byte buffer holding "abc" plus its terminator
            // decodes to "abc".
            return Encoding.UTF8.GetString(dataLocation).TrimEnd('\0');
        }
    }
}
