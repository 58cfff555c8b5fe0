using System;
using System.Security.Cryptography;
using System.Text;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings;
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;

    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ISecureSettingsProviderContractToViewAddInAdapter : global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISecureSettingsProvider
    {

        private ISecureSettingsProvider _contract;

        private ContractHandle _handle;

        public ISecureSettingsProviderContractToViewAddInAdapter(ISecureSettingsProvider contract)
        {
            _contract = contract;
            _handle = new ContractHandle(contract);
        }

        public void AddOrUpdateEncryptedValue(string key, string value)
        {
            _contract.AddOrUpdateEncryptedValue(key, value);
        }

        public string GetEncryptedValue(string key)
        {
            return _contract.GetEncryptedValue(key);
        }

        internal ISecureSettingsProvider GetSourceContract()
        {
            return this._contract;
        }

        internal static class DPAPIWrapper
        {

            /// <summary>
            /// Encrypts the specified value using DPAPI
            /// </summary>
            /// <param name="value">Value to encrypt</param>
            /// <returns>Encrypted value</returns>
            public static string Encrypt(string value, byte[] additionalEntropy)
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                byte[] encryptedData = ProtectedData.Protect(Encoding.Unicode.GetBytes(value), additionalEntropy,
                    DataProtectionScope.CurrentUser);
                return Convert.ToBase64String(encryptedData);
            }

            /// <summary>
            /// Decrypts the specified value using DPAPI
            /// </summary>
            /// <param name="value">Value to decrypt</param>
            /// <returns>Decrypted value</returns>
            public static string Decrypt(string value, byte[] additionalEntropy)
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                byte[] unencryptedValue = ProtectedData.Unprotect(Convert.FromBase64String(value), additionalEntropy,
                    DataProtectionScope.CurrentUser);
                return Encoding.Unicode.GetString(unencryptedValue);
            }
        }

        public string GetValue(string key, byte[] entropy)
        {
            var encryptedValue = GetEncryptedValue(key);
            if (string.IsNullOrEmpty(encryptedValue))
            {
                return null;
            }

            return DPAPIWrapper.Decrypt(encryptedValue, entropy);
        }

        public void AddOrUpdate(string key, string value, byte[] entropy)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentNullException("key");
            if (string.IsNullOrEmpty(value))
                value = "";

            var encrypted = DPAPIWrapper.Encrypt(value, entropy);

            AddOrUpdateEncryptedValue(key, encrypted);
        }
    }
}
