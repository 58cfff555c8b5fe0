/*
 * Holds one environment's encrypted consumer keys and secrets plus its client ID as values set
 * once by a constructor. Values are stored as given, with no null or format checks.
 */
namespace Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn
{
    public class SingleSignOnEnvironmentSettings
    {
        public string EncryptedOxygenConsumerKey { get; }

        public string EncryptedOxygenConsumerSecret { get; }

        public string EncryptedOAuth2ConsumerKey { get; }

        public string EncryptedOAuth2ConsumerSecret { get; }

        public string ClientId { get; }

        /// <summary>
        /// This overload forwards to the full constructor with the literal "unspecified" as
        /// ClientId. IdSdkClient then registers that text as the client ID for this environment.
        /// </summary>
        public SingleSignOnEnvironmentSettings(
            string encryptedOxygenConsumerKey,
            string encryptedOxygenConsumerSecret,
            string encryptedOAuth2Key,
            string encryptedOAuth2Secret)
            : this(
            encryptedOxygenConsumerKey,
            encryptedOxygenConsumerSecret,
            encryptedOAuth2Key,
            encryptedOAuth2Secret,
            "unspecified")
        {

        }

        public SingleSignOnEnvironmentSettings(
            string encryptedOxygenConsumerKey,
            string encryptedOxygenConsumerSecret,
            string encryptedOAuth2Key,
            string encryptedOAuth2Secret,
            string clientId)
        {
            this.EncryptedOxygenConsumerKey = encryptedOxygenConsumerKey;
            this.EncryptedOxygenConsumerSecret = encryptedOxygenConsumerSecret;

            this.EncryptedOAuth2ConsumerKey = encryptedOAuth2Key;
            this.EncryptedOAuth2ConsumerSecret = encryptedOAuth2Secret;

            this.ClientId = clientId;
        }
    }
}
