using System.AddIn.Contract;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings
{
    /// <summary>
    /// Stores and retrieves encrypted settings.
    /// </summary>
    [AddInContract]
    public interface ISecureSettingsProvider : IContract
    {
        /// <summary>
        /// Adds or updates an encrypted value.
        /// </summary>
        /// <param name="key">Key of the setting.</param>
        /// <param name="value">Value of the setting.</param>
        void AddOrUpdateEncryptedValue(string key, string value);

        /// <summary>
        /// Gets an encrypted value.
        /// </summary>
        /// <param name="key">Key of the setting.</param>
        /// <returns>Value of the setting.</returns>
        string GetEncryptedValue(string key);
    }
}
