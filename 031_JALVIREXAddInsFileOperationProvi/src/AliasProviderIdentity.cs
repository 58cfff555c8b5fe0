/*
 * Supplies the fixed identity of the Alias provider. IdentityStatic holds the id, name, version,
 * publisher and display texts as constants. AliasProviderIdentity exposes some of them through
 * IProviderIdentity and fills every other member with an empty string, an empty icon array, a null
 * brand logo or an empty property list.
 */
namespace JALVIREX.AddIns.FileOperationProviders.Alias
{
  using System.Collections.Generic;

  using JALVIREX.AddIns.Contracts;
  using System.Drawing;
  using JALVIREX.Providers.Contracts;

  public static class IdentityStatic
  {
    /// <summary>
    /// Parsed from the same text as ProviderIdString, so the Guid and string forms agree. If the id
    /// changes, both must change, and so must ProviderConstants.Alias, which repeats it.
    /// </summary>
    public static System.Guid ProviderId { get; } =
      System.Guid.Parse("53c042f2-2fcf-41bb-abe9-9c720bf7169f");

    public const string ProviderIdString = "53c042f2-2fcf-41bb-abe9-9c720bf7169f";
    public const string ProviderName = "AliasFOP";
    public const string Version = "1.0.0.0";
    public const string DescriptionProviderCfg = "Configuration for Contoso® JALVIREX plugin for ALIAS®";

    public const string Publisher = "Contoso, Inc.";
    public const string DescriptionProvider = "Contoso® JALVIREX plugin for ALIAS®";
    public const string DisplayName = "Contoso® JALVIREX plugin for ALIAS®";
  }

  sealed class AliasProviderIdentity : IProviderIdentity
  {
    private readonly byte[] _icon = new byte[]{};

    public string ProviderIdString => IdentityStatic.ProviderIdString;
    public System.Guid ProviderId => IdentityStatic.ProviderId;
    public string DisplayName => IdentityStatic.DisplayName;
    public string Version => IdentityStatic.Version;
    public string ReleaseInfo => "";
    public string CopyrightInfo => "";
    public string LicenseInfoSource => "";
    public string Credits => "";
    public byte[] Icon => this._icon;
    public byte[] BrandLogo => null;

    /// <summary>
    /// Each read builds a new empty array, so callers see no properties.
    /// </summary>
    public IEnumerable<IProviderProperty> Properties => new IProviderProperty[] { };
    public IEnumerable<IProviderProperty> FilePropertyProperties => new IProviderProperty[] { };
    public IEnumerable<IProviderProperty> FileReferenceProperties => new IProviderProperty[] { };
  }


}
