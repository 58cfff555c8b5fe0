/*
 * Holds the extra properties the reference service declares. Nothing is ever added, so Array
 * returns a fresh empty copy on each read.
 */
using System.Collections.Generic;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;

namespace FeatureCAMProvider
{
  public static class FileReferenceProviderProperties
  {
    private static readonly List<ProviderProperty> providerProperties;

    static FileReferenceProviderProperties()
    {
      providerProperties = new List<ProviderProperty>();

    }

    public static ProviderProperty[] Array
    {
      get
      {
        return providerProperties.ToArray();
      }
    }
  }
}
