using System;
using System.Collections.Generic;

using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml;

internal sealed class MSOfficeOpenXmlProviderIdentity : IProviderIdentity
{
    public MSOfficeOpenXmlProviderIdentity()
    {
    }

    /// <summary>
    /// Every property list is an empty shared array, never null, so callers can enumerate without a
    /// null check.
    /// </summary>
    public IEnumerable<IProviderProperty> FileReferenceProperties { get; } = Array.Empty<IProviderProperty>();

    /// <summary>
    /// Gets the provider ID in string format.
    /// </summary>
    public string ProviderIdString => "{AB50FB9E-5E1E-41B4-9E3E-FF172465BF1A}"; // static value. DO NOT CHANGE.

    /// <summary>
    /// Gets the BIM file operation provider ID
    /// </summary>
    public Guid ProviderId => Identity.ProviderId;

    /// <summary>
    /// Gets the display name of this provider
    /// </summary>
    public string DisplayName => "Examplesoft® JALVIREX plugin for Microsoft® Open XML";

    /// <summary>
    /// Gets the version number of the file content provider
    /// </summary>
    public string Version => "1.0.0.0";

    public string ReleaseInfo => "";

    public string CopyrightInfo => "";

    /// <summary>
    /// Gets the program icon
    /// </summary>
    public byte[] Icon => _icon;

    /// <summary>
    /// Null rather than an empty array: no brand logo is supplied.
    /// </summary>
    public byte[] BrandLogo => null;

    /// <summary>
    /// The program icon
    /// </summary>
    private readonly byte[] _icon = Resource.file;

    public string LicenseInfoSource => "";

    public string Credits => "";

    public IEnumerable<IProviderProperty> Properties { get; } = Array.Empty<IProviderProperty>();


    public IEnumerable<IProviderProperty> FilePropertyProperties { get; } = Array.Empty<IProviderProperty>();
}
