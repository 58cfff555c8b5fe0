/*
 * Keeps at most one value per type in the remoting CallContext, using typeof(T).ToString() as the
 * slot name. For example, WcfServiceMethodData is stored under its full type name.
 */
using System.Runtime.Remoting.Messaging;


namespace Melvitia.Server.Core.Utils
{
    internal static class CallContextUtils
    {
        public static void SetCallContextData<T>(T contextData)
        {
            var nameQualifiedShort = typeof(T).ToString();
            if (contextData != null)
            {
                CallContext.SetData(nameQualifiedShort, contextData);
            }
            else
            {
                // Passing null frees the slot rather than storing null, so a later Get for a
                // reference type returns null.
                CallContext.FreeNamedDataSlot(nameQualifiedShort);
            }
        }

        public static T GetCallContextData<T>()
        {
            return (T)CallContext.GetData(typeof(T).ToString());
        }

        public static void FreeCallContextData<T>()
        {
            CallContext.FreeNamedDataSlot(typeof(T).ToString());
        }
    }
}
