using System;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers
{
    internal static class ProviderPropertyManagerExtensionMethods
    {
        #region IProviderPropertyManager

        /// <summary>
        /// Ends the whole process with exit code 1 when the property
        /// "Operation.ExitProviderProcess" reads as true; a missing property or null value leaves
        /// the process running.
        /// </summary>
        public static void ExitIfAppropriate(this IProviderPropertyManager propMgrInst)
        {
            if (propMgrInst.GetProperty("Operation.ExitProviderProcess")?.GetValueAsBool() == true)
            {
                // Nothing after this call runs, including any finally blocks or cleanup in the
                // caller.
                Environment.Exit(1);           // Obviously a bad idea in principle, but is appropriate in this situation which should almost never happen.
            }
        }

        #endregion IProviderPropertyManager
    }
}
