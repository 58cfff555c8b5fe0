/*
 * Exposes a native list of engine records by count and by index, checking each native return code.
 */
using System;
using JalranixHiveSDK.Internal;

namespace JalranixHiveSDK
{
    public class CEngineInformationCollection : CBase
    {
        public CEngineInformationCollection(IntPtr NewHandle) : base(NewHandle)
        {
        }

        public uint Count()
        {
            uint count = 0;
            CheckError(JalranixHiveSDKWrapper.EngineInformationCollection_Count(
                Handle, out count));
            return count;
        }

        public CEngineInformation At(uint AIndex)
        {
            IntPtr engine = IntPtr.Zero;
            CheckError(JalranixHiveSDKWrapper.EngineInformationCollection_At(
                Handle, AIndex, out engine));
            // Each call wraps a new handle, and each returned item releases that handle when it is
            // disposed or finalized.
            return new CEngineInformation(engine);
        }
    }
}
