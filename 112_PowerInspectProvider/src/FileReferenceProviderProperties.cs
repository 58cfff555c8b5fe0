/*
 * Holds the properties of the reference service. The list starts empty and nothing in this class
 * adds to it, so Array returns an empty copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;

namespace PowerInspectProvider
{
  public static class FileReferenceProviderProperties
  {
    static readonly List<ProviderProperty> providerProperties;

    static FileReferenceProviderProperties()
    {
      providerProperties = new List<ProviderProperty>();
    }

    public static ProviderProperty[] Array => providerProperties.ToArray();
  }
}
