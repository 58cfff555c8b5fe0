// Stand-in for the members of Vanara.PInvoke.Ole32 that the product calls: releasing a storage
// medium that IDataObject.GetData handed out (its global memory, or the object that owns it).
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Vanara.PInvoke
{
    public static partial class Ole32
    {
        /// <summary>Frees the medium (or lets its owner free it) and clears it.</summary>
        public static void ReleaseStgMedium(ref STGMEDIUM pmedium)
        {
            if (pmedium.pUnkForRelease != null)
            {
                if (Marshal.IsComObject(pmedium.pUnkForRelease))
                {
                    Marshal.ReleaseComObject(pmedium.pUnkForRelease);
                }
            }
            else if (pmedium.tymed == TYMED.TYMED_HGLOBAL && pmedium.unionmember != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pmedium.unionmember);
            }

            pmedium = default;
        }
    }
}
