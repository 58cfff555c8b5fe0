/*
 * Sets up an assembly-level culture singleton through a library base class, passing null for both
 * of its initialization arguments.
 */
namespace JALVIREX.AddIns.FileOperationProviders.Alias
{

  using Autodesk.Common.Globalize;

  internal static class AliasFileOperationProviderInitialization
  {
    private sealed class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
    {
    }

    public static void Initialize()
    {
      AssemblyCultureSingleton.Initialize(null, null);
    }
  }
}
