using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace CloudFileApi
{
   /// <summary>
   ///    ScanningSettings class, holds scanning settings
   /// </summary>
   internal sealed class ScanningSettings : IScanningSettings
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="ScanningSettings"/> class.
      /// </summary>
      /// <param name="featureFlags">the feature flags to use</param>
      public ScanningSettings(IFeatureFlags featureFlags)
      {
         // The flags are read on every property access, so a change to a flag takes effect without
         // building a new instance.
         Check.IsNotNull(featureFlags, nameof(featureFlags));
         _featureFlags = featureFlags;
      }

      /// <summary>
      ///    Indicates whether to use scanning instead of event-driven processing
      /// </summary>
      public bool UseScanning => _featureFlags.UseScanning;

      /// <summary>
      ///    Indicates whether to clear in-sync state when a file is modified
      /// </summary>
      public bool ClearInSyncOnFileModify => _featureFlags.ClearInSyncOnFileModify;

      private readonly IFeatureFlags _featureFlags;
   }
}
