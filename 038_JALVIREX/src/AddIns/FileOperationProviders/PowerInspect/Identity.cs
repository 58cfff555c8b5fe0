/*
 * Holds the fixed identity values of the PowerInspect provider, taking its id string and name from
 * the shared constants and parsing the id once into a Guid.
 */
using System;

namespace JALVIREX.AddIns.FileOperationProviders.PowerInspect
{
	internal static class Identity
	{
		public const String ProviderIdString = JALVIREX.Shared.ProviderConstants.PowerInspect.ProviderIdString;

		public const String Version = "1.0.0.0";
		public const String Publisher = "";
		public const String ProviderName = JALVIREX.Shared.ProviderConstants.PowerInspect.ProviderName;
		public const String DisplayName = ProviderName;

		public const String ReleaseInfo = "";

		public const String CopyrightInfo = "";
		public const String LicenseInfoSource = "";
		public const String Credits = "";

		public const String Description_ProviderCfg = "";
		public const String Description_Provider = "";

		/// <summary>
		/// Parsed when the type is initialized, so a malformed id string would make the first
		/// access to Identity fail.
		/// </summary>
		public static readonly Guid ProviderId = new Guid(ProviderIdString);
	}
}
