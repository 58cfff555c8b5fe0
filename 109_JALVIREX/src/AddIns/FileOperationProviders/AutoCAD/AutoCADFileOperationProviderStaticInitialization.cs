/*
 * Runs this assembly's one-time culture setup by initializing a private singleton derived from
 * AppDomainCultureSingletonBase; AddAutoCADProviderCommon calls Initialize before it registers any
 * service.
 */
using Autodesk.Common.Globalize;

namespace JALVIREX.AddIns.FileOperationProviders.AutoCAD
{
    internal static class AutoCADFileOperationProviderStaticInitialization
    {
        public static void Initialize()
        {
            AssemblyCultureSingleton.Initialize();
        }

        private sealed class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
        {
            public AssemblyCultureSingleton() { }
        }
    }
}
