using System.AddIn.Contract;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings
{
    /// <summary>
    /// Stores and retrieves settings.
    /// </summary>
    [AddInContract]
    public interface ISettingsProvider : IContract
    {
        /// <summary>
        /// Adds or updates a value.
        /// </summary>
        /// <param name="key">Key of the setting.</param>
        /// <param name="value">Value of the setting.</param>
        void AddOrUpdate(string key, string value);

        /// <summary>
        /// Gets a value.
        /// </summary>
        /// <param name="key">Key of the setting.</param>
        /// <returns>Value of the setting.</returns>
        string GetValue(string key);
    }
}
