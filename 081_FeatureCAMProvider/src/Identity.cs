/*
 * Collects the provider's fixed identity values, which the add-in attributes and configuration
 * use. ProviderId is parsed once from ProviderIdString in the static constructor, so a malformed
 * string would make the type fail to initialize.
 */
using System;

namespace FeatureCAMProvider
{
  internal static class Identity
  {
    public const string ProviderIdString = "b54ff45e-3fd5-4187-9c91-708510e3d3c0";

    public const string Version = "1.0.0.0";
    public const string Publisher = "";
    public const string ProviderName = "FeatureCAMProvider";
    public const string DisplayName = "FeatureCAMProvider";
    public const string ReleaseInfo = "";
    public const string CopyrightInfo = "";
    public const string LicenseInfoSource = "";
    public const string Credits = "";
    public const string Description_ProviderCfg = "";
    public const string Description_Provider = "";

    public static readonly Guid ProviderId;

    static Identity()
    {
      ProviderId = new Guid(ProviderIdString);
    }
  }
}
