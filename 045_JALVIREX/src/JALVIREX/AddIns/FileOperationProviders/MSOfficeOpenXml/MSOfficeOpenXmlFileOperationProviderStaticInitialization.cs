using Autodesk.Common.Globalize;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml;

/// <summary>
/// Exposes one entry point so the assembly's culture singleton gets set up once, before any
/// localized text is needed.
/// </summary>
internal static class MSOfficeOpenXmlFileOperationProviderStaticInitialization
{
    /// <summary>
    /// Initializes the culture singleton of this assembly with default settings.
    /// </summary>
    public static void Initialize()
    {
        // Both arguments null means the base class default settings apply.
        AssemblyCultureSingleton.Initialize(null, null);
    }

    /// <summary>
    /// Singleton class for this assembly.
    /// </summary>
    private sealed class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton> { }
}
