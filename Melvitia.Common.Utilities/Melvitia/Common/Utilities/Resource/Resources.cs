using Melvitia.Common.Utilities.Configuration;

namespace Melvitia.Common.Utilities.Resource;

/// <summary>Values shared by the product's programs.</summary>
public static class Resources
{
    /// <summary>
    /// The RSA public key (RSAKeyValue XML) that downloaded configuration files must be signed
    /// with, from the program's setting "Update.SignaturePublicKey"; empty when not configured,
    /// and then no signature verifies.
    /// </summary>
    public static string CDXPublicKey => ExeConfigurationManager.GetAppSetting("Update.SignaturePublicKey") ?? string.Empty;

    /// <summary>The message of an exception raised when the cloud service rejects the sign-in token.</summary>
    public static string InvalidTokenExceptionMessage => "Your sign-in has expired. Please sign in again.";

    /// <summary>The tray's message while a connector's drive names are gathered; {0} is the connector's name.</summary>
    public static string CollectingDriveNameInformation => "Collecting drive information from {0}...";
}
