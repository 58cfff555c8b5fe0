/*
 * Gives the host the PowerInspect provider identity by forwarding each value to the Identity
 * constants, with no brand logo and no properties in any of the three property lists.
 */
using System;
using System.Collections.Generic;

using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.FileOperationProviders.PowerInspect.FileReference;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.FileOperationProviders.PowerInspect
{
	public sealed class PowerInspectProviderIdentity
		: IProviderIdentity
	{
		public string ProviderIdString => Identity.ProviderIdString;
		public Guid ProviderId => Identity.ProviderId;
		public string DisplayName => Identity.DisplayName;
		public string Version => Identity.Version;
		public string ReleaseInfo => Identity.ReleaseInfo;
		public string CopyrightInfo => Identity.CopyrightInfo;
		public string LicenseInfoSource => Identity.LicenseInfoSource;
		public string Credits => Identity.Credits;
		public byte[]? BrandLogo => null;
		/// <summary>
		/// Unlike the forwarding properties, Icon reads the resource once when the instance is
		/// built and then returns that same array on every access.
		/// </summary>
		public byte[] Icon { get; } = Resource.file;
		public IEnumerable<IProviderProperty> Properties => Array.Empty<IProviderProperty>();
		public IEnumerable<IProviderProperty> FilePropertyProperties => Array.Empty<IProviderProperty>();
		public IEnumerable<IProviderProperty> FileReferenceProperties => Array.Empty<IProviderProperty>();
	}
}
