/*
 * Lists the provider properties that the Outlook provider exposes to its file property service.
 * The Array getter always returns an empty array, so the file property configuration that reads it
 * declares no provider properties.
 */
#region Using Directives

using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils;
using System;

#endregion

namespace JALVIREX.AddIns.FileOperationProviders.Outlook
{
  #region FilePropertiesProviderProperties
  /// <summary>
  /// Definition of the properties on this provider.
  /// </summary>
  public static class FilePropertiesProviderProperties
  {
    static FilePropertiesProviderProperties()
    {
    }

    #region ProviderProperties


    public static ProviderProperty[] Array
    {
      get
      {
        // Array.Empty hands back one shared, cached zero-length instance rather than allocating on
        // every call.
        return System.Array.Empty<ProviderProperty>();
      }
    }
    #endregion
  }
  #endregion
}
