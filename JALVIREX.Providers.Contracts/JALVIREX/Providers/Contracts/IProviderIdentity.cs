using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts
{
    public interface IProviderIdentity
    {
        string ProviderIdString { get; }
        Guid ProviderId { get; }
        string DisplayName { get; }
        string Version { get; }
        string ReleaseInfo { get; }
        string CopyrightInfo { get; }
        string LicenseInfoSource { get; }
        string Credits { get; }
        byte[] Icon { get; }
        byte[] BrandLogo { get; }
        IEnumerable<IProviderProperty> Properties { get; }
        IEnumerable<IProviderProperty> FilePropertyProperties { get; }
        IEnumerable<IProviderProperty> FileReferenceProperties { get; }
    }
}
