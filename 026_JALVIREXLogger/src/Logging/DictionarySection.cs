using System.Collections.Generic;
using System.Configuration;

namespace JALVIREX.Logger.Logging
{
    /// <summary>
    /// Declares the configuration elements
    /// </summary>
    /// <seealso cref="System.Configuration.ConfigurationSection" />
    public class DictionarySection : ConfigurationSection
    {
        #region Public Properties

        /// <summary>
        /// Gets the entries.
        /// </summary>
        /// <value>
        /// The entries.
        /// </value>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public KeyValueConfigurationCollection Entries
        {
            get
            {
                // The default collection is stored under the empty name, so keys sit directly
                // inside the section element.
                return (KeyValueConfigurationCollection)base[string.Empty];
            }
        }

        #endregion Public Properties

        #region Public Methods and Operators


        /// <summary>
        /// Returns the value for key; a missing key gives an empty string unless throwOnError is
        /// set.
        /// </summary>
        public string GetValue(string key, bool throwOnError)
        {
            try
            {
                // A missing key returns a null element, and reading its Value throws, which the
                // catch below turns into the not-found result.
                return this.Entries[key].Value;
            }
            catch
            {
                if (throwOnError)
                {
                    // Any failure is reported as a missing key, and the original exception is not
                    // kept.
                    throw new System.Exception(string.Format("Key '{0}' not found in configuration", key));
                }
            }

            return "";
        }
        #region Overrides of ConfigurationElement

        /// <summary>
        /// Provides a runtime object for this instance.
        /// </summary>
        /// <returns>
        /// The dictionary of configuration of key value pairs.
        /// </returns>
        protected override object GetRuntimeObject()
        {
            // Exposes the section as a plain dictionary of strings.
            var d = new Dictionary<string, string>();
            foreach (KeyValueConfigurationElement kvp in Entries)
            {
                // Add throws on a duplicate key, though the collection itself normally keeps keys
                // unique.
                d.Add(kvp.Key, kvp.Value);
            }

            return d;
        }

        #endregion Overrides of ConfigurationSection

        #endregion Public Methods and Operators
    }
}
