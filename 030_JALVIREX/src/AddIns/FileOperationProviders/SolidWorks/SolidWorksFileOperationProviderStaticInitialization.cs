/*
 * Gives the assembly an Initialize entry point that calls Initialize on a private
 * AssemblyCultureSingleton derived from AppDomainCultureSingletonBase. AddSolidWorksProviderCommon
 * calls it before registering services.
 */
using Autodesk.Common.Globalize;

namespace JALVIREX.AddIns.FileOperationProviders.SolidWorks
{
    static internal class SolidWorksFileOperationProviderStaticInitialization
    {
        public static void Initialize()
        {
            AssemblyCultureSingleton.Initialize();
        }

        private sealed class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
        {
            public AssemblyCultureSingleton() : base() { }
        }
    }
}
