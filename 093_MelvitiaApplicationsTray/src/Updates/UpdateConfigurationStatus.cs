/*
 * Update configuration outcome: success or one of three failure kinds.
 */
namespace Melvitia.Applications.Tray.Updates
{
    public enum UpdateConfigurationStatus
    {
        Success,
        SignatureValidationFailed,
        NoInternetConnection,
        Error
    }
}
